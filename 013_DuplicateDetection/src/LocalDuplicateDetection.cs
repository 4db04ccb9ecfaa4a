/*
 * Detects duplicate documents in process. SubmitDocument queues documents, and a background thread
 * takes them one at a time, compares each normalised key against the current batch and the history
 * of completed batches, and raises DocumentClear or DuplicateDetected. Every change to the three
 * collections is made under one mutex. BatchComplete waits for the queue to drain, trims the
 * history to the item limit and merges the batch into it. Work is accepted only after
 * InitComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DuplicateDetection
{
  public class LocalDuplicateDetection : DuplicateDetection
  {
    private Thread workerT;
    private bool ready;
    private List<ProcessedDocument> suspectDocuments;
    /// <summary>
    /// Keyed by derived key, so the current batch and the history each hold at most one document
    /// per key.
    /// </summary>
    private Dictionary<string, ProcessedDocument> currentBatchDocuments;
    private Dictionary<string, ProcessedDocument> completedBatchDocuments;
    private Mutex mu;
    private bool keepSwimming = true;
    private int daysLimit = 7;
    private int itemsLimit = 50000;

    #region Events
    public event DocumentDuplicate DuplicateDetected;
    public event DocumentComplete DocumentClear;
    public event DocumentComplete DocumentIncomplete;
    #endregion

    public bool IsReady
    {
      get
      {
        return ready;
      }
    }

    public bool IsQueueEmpty
    {
      get
      {
        return true;
      }
    }

    public LocalDuplicateDetection()
    {
      Microsoft.Win32.RegistryKey key;

      key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
      daysLimit = int.Parse(key.GetValue("daysLimit", daysLimit).ToString());
      itemsLimit = int.Parse(key.GetValue("itemsLimit", itemsLimit).ToString());
      key.Close();
      suspectDocuments = new List<ProcessedDocument>();
      currentBatchDocuments = new Dictionary<string,ProcessedDocument>();
      completedBatchDocuments = new Dictionary<string,ProcessedDocument>();
      mu = new Mutex();

      workerT = new Thread(Work);
      workerT.IsBackground = true;
      workerT.Start();
    }

    ~LocalDuplicateDetection()
    {
      keepSwimming = false;
    }

    private void Work()
    {
      while(keepSwimming)
      {
        if(suspectDocuments.Count > 0)
        {
          ProcessedDocument suspectDocument;
          ProcessedDocument docPossibleMatch;
          string suspectKey;
          string keyToRemove;

          mu.WaitOne();
          suspectDocument = suspectDocuments.First();
          suspectDocuments.Remove(suspectDocument);

          docPossibleMatch = null;
          suspectKey = DuplicateUtils.deriveKey(suspectDocument);
          // A resubmitted sequence number replaces its earlier entry in the current batch. The
          // default KeyValuePair has a null Key, so when nothing matches the result is null.
          keyToRemove = currentBatchDocuments.FirstOrDefault(doc => doc.Value.SequenceNumber == suspectDocument.SequenceNumber).Key;

          if(keyToRemove != null)
          {
            currentBatchDocuments.Remove(keyToRemove);
          }

          // A key already in this batch is reported against the earlier document, and the new one
          // is not stored. A key seen in a completed batch is stored and reported against the
          // history entry.
          if(currentBatchDocuments.ContainsKey(suspectKey))
          {
            docPossibleMatch = currentBatchDocuments[suspectKey];
          }
          else if(completedBatchDocuments.ContainsKey(suspectKey))
          {
            currentBatchDocuments.Add(suspectKey, suspectDocument);
            docPossibleMatch = completedBatchDocuments[suspectKey];
          }
          else
          {
            currentBatchDocuments.Add(suspectKey, suspectDocument);
          }

          if(docPossibleMatch == null)
          {
            // Events fire on the worker thread while the mutex is held, so other callers wait
            // until the handlers return.
            if(DocumentClear != null)
            {
              DocumentClear(suspectDocument);
            }
          }
          else
          {
            if(DuplicateDetected != null)
            {
              ProcessedDocumentDuplication doc = new ProcessedDocumentDuplication();
              doc.NewDoc = suspectDocument;
              doc.OldDoc = docPossibleMatch;
              DuplicateDetected(doc);
            }
          }
          mu.ReleaseMutex();
        }
        else
        {
          Thread.Sleep(100);
        }
      }
    }

    /// <summary>
    /// Seeds the history before InitComplete. A later document with the same derived key overwrites
    /// the earlier one, and any exception, such as one from a null key array, is swallowed.
    /// </summary>
    public void InitDocument(ProcessedDocument p)
    {
      try
      {
        completedBatchDocuments[DuplicateUtils.deriveKey(p)] = p;
      }
      catch
      {
      }
    }
    
    public void InitComplete()
    {
      ready = true;
    }

    /// <summary>
    /// Returns false before InitComplete. A true result only means the document was queued.
    /// </summary>
    public bool SubmitDocument(ProcessedDocument doc)
    {
      if(ready)
      {
        mu.WaitOne();
        suspectDocuments.Add(doc);
        mu.ReleaseMutex();
        return true;
      }
      return false;
    }

    public bool RemoveDocument(ProcessedDocument doc)
    {
      if(ready)
      {
        mu.WaitOne();
        // Drops queued and current-batch entries with this sequence number; entries already in the
        // history are left untouched.
        suspectDocuments.RemoveAll(document => document.SequenceNumber == doc.SequenceNumber);
        foreach(KeyValuePair<string, ProcessedDocument> item in currentBatchDocuments.ToList())
        {
          if(item.Value.SequenceNumber == doc.SequenceNumber)
          {
            currentBatchDocuments.Remove(item.Key);
          }
        }
        mu.ReleaseMutex();
        return true;
      }
      return false;
    }

    public void RemoveBatches(IEnumerable<int> batchIDs)
    {
      mu.WaitOne();
      // ToList takes a snapshot of the entries so the dictionary can be changed inside the loop.
      foreach(KeyValuePair<string, ProcessedDocument> item in completedBatchDocuments.ToList())
      {
        if(batchIDs.Contains(item.Value.BatchNumber))
        {
          completedBatchDocuments.Remove(item.Key);
        }
      }
      mu.ReleaseMutex();
    }

    public void BatchComplete()
    {
      int removeCount;
      
      while(suspectDocuments.Count != 0)
      {
        Thread.Sleep(100);
      }
      mu.WaitOne();
      // Counts the batch as well as the history. For example, with a limit of 50000, 49990 stored
      // and 30 in the batch, the 20 oldest history entries by processed time are removed.
      removeCount = ((completedBatchDocuments.Count() + currentBatchDocuments.Count()) - itemsLimit);
      if(removeCount > 0)
      {
        IEnumerable<KeyValuePair<string, ProcessedDocument>> removeItems = completedBatchDocuments.OrderBy(entry => entry.Value.processed).Take(removeCount);
        foreach(KeyValuePair<string, ProcessedDocument> item in removeItems)
        {
          completedBatchDocuments.Remove(item.Key);
        }
      }
      foreach(var item in currentBatchDocuments)
      {
        // A key already in the history keeps the older document, because the duplicate-key
        // exception from Add is swallowed.
        try
        {
          completedBatchDocuments.Add(item.Key, item.Value);
        }
        catch
        {
        }
      }
      currentBatchDocuments.Clear();
      mu.ReleaseMutex();
    }

    /// <summary>
    /// Discards queued work and the current batch but keeps the history.
    /// </summary>
    public void BatchCanceled()
    {
      mu.WaitOne();
      suspectDocuments.Clear();
      currentBatchDocuments.Clear();
      mu.ReleaseMutex();
    }
  }
}
