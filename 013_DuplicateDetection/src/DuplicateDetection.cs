/*
 * Defines the contract shared by the local and server-backed duplicate checkers. It also defines
 * the document record passed through that contract, the pair reported on a match, and the key
 * normalisation used to compare documents.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DuplicateDetection
{
  public interface DuplicateDetection
  {
    bool IsReady { get; }
    bool IsQueueEmpty { get; }
    void InitDocument(ProcessedDocument p);
    void InitComplete();
    bool SubmitDocument(ProcessedDocument p);
    bool RemoveDocument(ProcessedDocument p);
    void BatchComplete();
    void BatchCanceled();
    event DocumentDuplicate DuplicateDetected;
    event DocumentComplete DocumentClear;
    event DocumentComplete DocumentIncomplete;
    void RemoveBatches(IEnumerable<int> batchIDs);
  }

  public delegate void DocumentDuplicate(ProcessedDocumentDuplication doc);
  public delegate void DocumentComplete(ProcessedDocument doc);
  
  public class ProcessedDocument
  {
    public string[] key;
    public DateTime processed;
    public byte[] Image;
    public uint SequenceNumber;
    public int BatchNumber;
    public string AppInstance;
    public string ImageURL;
  }

  public class ProcessedDocumentDuplication
  {
    public ProcessedDocument OldDoc;
    public ProcessedDocument NewDoc;
  }

  public static class DuplicateUtils
  {
    /// <summary>
    /// Concatenates every key part with its spaces stripped, so {"AB 1","2"} and {"AB","12"} both
    /// give "AB12" and count as the same document. A null key array throws.
    /// </summary>
    public static string deriveKey(ProcessedDocument p)
    {
      StringBuilder key = new StringBuilder();
      foreach(string k in p.key)
      {
        key.Append(k.Replace(" ", ""));
      }
      return key.ToString();
    }
  }
}
