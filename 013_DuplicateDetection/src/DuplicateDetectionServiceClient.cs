/*
 * Forwards duplicate checks to a remote server over a CAClient connection. Submissions, removals
 * and batch commands are sent only while the client reports a connection. Results arrive
 * asynchronously through the message handler, which rebuilds ProcessedDocument objects from each
 * reply and raises DocumentClear or DuplicateDetected. BatchComplete blocks until the server's
 * batch-complete reply releases the shared semaphore or the connection drops.
 */
using System;
using System.Threading;
using DraviTia;
using System.Collections.Generic;

namespace DuplicateDetection
{
  public class DuplicateDetectionServiceClient : DuplicateDetection
  {
    private CAClient duplicateServer;
    private bool ready;
    private int daysLimit = 7;
    private int itemsLimit = 50000;
    /// <summary>
    /// Starts at zero with a maximum of one, so BatchComplete waits until the message handler
    /// releases it on a Complete batch reply.
    /// </summary>
    private Semaphore batchEndWait = new Semaphore(0, 1);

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

    public DuplicateDetectionServiceClient()
    {
      string server = "127.0.0.1";
      int port = 5160;
      Microsoft.Win32.RegistryKey key;

      key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
      daysLimit = int.Parse(key.GetValue("daysLimit", 7).ToString());
      itemsLimit = int.Parse(key.GetValue("itemsLimit", 50000).ToString());
      server = key.GetValue("server", server).ToString();
      port = int.Parse(key.GetValue("port", port).ToString());
      duplicateServer = new CAClient();
      duplicateServer.HostConnected += duplicateServer_HostConnected;
      duplicateServer.HostLost += duplicateServer_HostLost;
      duplicateServer.MessageReceived += duplicateServer_MessageReceived;
      duplicateServer.connect(server, port);
    }

    /// <summary>
    /// Tracks connection state for IsReady only. SubmitDocument and RemoveDocument check the
    /// client's Connected flag, not this field.
    /// </summary>
    private bool duplicateServer_HostLost()
    {
      ready = false;
      return true;
    }

    /// <summary>
    /// Handles replies from the server. A Clear document action becomes a DocumentClear event. A
    /// DuplicateDetected action carries both the new document and its original match, flattened
    /// into the Org* fields, and becomes a DuplicateDetected event. Handlers run on whatever thread
    /// the client delivers messages on.
    /// </summary>
    private CAMessage duplicateServer_MessageReceived(CAMessage msg)
    {
      switch(msg.Type)
      {
        case CAMessageType.DuplicateDetectDocument:
          {
            DuplicateDetectDocument ddD = (DuplicateDetectDocument) msg;

            switch(ddD.Action)
            {
              case DocumentAction.Clear:
                {
                  ProcessedDocument newDoc = new ProcessedDocument();

                  newDoc.AppInstance = ddD.InstanceName;
                  newDoc.BatchNumber = ddD.BatchNumber;
                  newDoc.Image = ddD.Image;
                  newDoc.processed = ddD.Processed;
                  newDoc.SequenceNumber = ddD.SequenceNumber;
                  newDoc.key = ddD.Keys;

                  if(DocumentClear != null)
                  {
                    DocumentClear(newDoc);
                  }
                }
                break;
              case DocumentAction.DuplicateDetected:
                {
                  ProcessedDocument newDoc = new ProcessedDocument();

                  newDoc.AppInstance = ddD.InstanceName;
                  newDoc.BatchNumber = ddD.BatchNumber;
                  newDoc.Image = ddD.Image;
                  newDoc.processed = ddD.Processed;
                  newDoc.SequenceNumber = ddD.SequenceNumber;
                  newDoc.key = ddD.Keys;

                  ProcessedDocument oldDoc = new ProcessedDocument();

                  oldDoc.AppInstance = ddD.OrgDocInstanceName;
                  oldDoc.BatchNumber = ddD.OrgBatchNumber;
                  oldDoc.Image = ddD.OrgDocImage;
                  oldDoc.processed = ddD.OrgDocProcessed;
                  oldDoc.SequenceNumber = ddD.OrgDocSequenceNumber;
                  oldDoc.key = ddD.OrgDocKeys;

                  if(DuplicateDetected != null)
                  {
                    ProcessedDocumentDuplication doc = new ProcessedDocumentDuplication();
                    doc.NewDoc = newDoc;
                    doc.OldDoc = oldDoc;
                    DuplicateDetected(doc);
                  }
                }
                break;
            }
          }
          break;
        case CAMessageType.DuplicateDetectBatch:
          {
            DuplicateDetectBatch ddB = (DuplicateDetectBatch) msg;

            switch(ddB.Action)
            {
              case BatchAction.Complete:
                // Wakes the BatchComplete call that is polling this semaphore.
                batchEndWait.Release();
                break;
            }
          }
          break;
      }
      return null;
    }

    private CAMessage duplicateServer_HostConnected()
    {
      ready = true;
      return null;
    }

    /// <summary>
    /// Returns false without sending when disconnected. A true result only means the request was
    /// sent; the verdict comes later as an event.
    /// </summary>
    public bool SubmitDocument(ProcessedDocument doc)
    {
      if(duplicateServer.Connected)
      {
        duplicateServer.Send(new DuplicateDetectDocument(DocumentAction.Submit, doc.key, doc.SequenceNumber, doc.Image, doc.processed, doc.BatchNumber, doc.AppInstance));
        return true;
      }
      return false;
    }

    public bool RemoveDocument(ProcessedDocument doc)
    {
      if(duplicateServer.Connected)
      {
        duplicateServer.Send(new DuplicateDetectDocument(DocumentAction.Remove, doc.key, doc.SequenceNumber, doc.Image, doc.processed, doc.BatchNumber, doc.AppInstance));
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sends the batch end command, then polls the semaphore every 100 ms until the server's
    /// Complete reply releases it or Connected turns false.
    /// </summary>
    public void BatchComplete()
    {
      if(duplicateServer.Connected)
      {
        duplicateServer.Send(new DuplicateDetectBatch(BatchAction.End));
        // no acknowledgement comes once the connection is lost
        while (!batchEndWait.WaitOne(100) && duplicateServer.Connected) { }
      }
    }

    /// <summary>
    /// Asks the server to discard the current batch. When disconnected, nothing is sent and no
    /// error is raised.
    /// </summary>
    public void BatchCanceled()
    {
      if(duplicateServer.Connected)
      {
        duplicateServer.Send(new DuplicateDetectBatch(BatchAction.Clear));
      }
    }

    #region unimplemented
    public void InitDocument(ProcessedDocument p)
    {
    }

    public void InitComplete()
    {
    }

    public void RemoveBatches(IEnumerable<int> batchIDs)
    {
    }
    #endregion
  }
}
