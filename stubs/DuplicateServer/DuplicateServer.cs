// Stand-in for the central duplicate-check server (not in the tree) that 013 DuplicateDetectionServiceClient
// reaches over DraviTia. It keeps one history shared by all clients and one open batch per client. A submitted
// document's key (its MICR keys joined without spaces) is compared with the client's open batch, then with the
// history: a match is answered DuplicateDetected with the earlier document, else Clear. Remove drops a document
// from the open batch, End merges the batch into the history (oldest entries beyond the item limit are
// dropped) and is acknowledged with Complete, Clear cancels the batch.
// Run: DuplicateServer.exe PORT [ITEMS_LIMIT]   (stops on Enter or end of input)
using System;
using System.Collections.Generic;
using System.Linq;
using DraviTia;

namespace DuplicateServer
{
    public class DuplicateServer
    {
        private readonly CAHost host;
        private readonly int itemsLimit;
        private readonly Dictionary<string, DuplicateDetectDocument> history = new Dictionary<string, DuplicateDetectDocument>();
        private readonly Dictionary<CAClientConnection, Dictionary<string, DuplicateDetectDocument>> batches =
            new Dictionary<CAClientConnection, Dictionary<string, DuplicateDetectDocument>>();

        public DuplicateServer(int port, int itemsLimit)
        {
            this.itemsLimit = itemsLimit;
            host = new CAHost(port);
            host.MessageReceived += OnMessage;
        }

        public void ShutDown()
        {
            host.ShutDown();
        }

        private static string Key(DuplicateDetectDocument doc)
        {
            return string.Concat(doc.Keys).Replace(" ", "");
        }

        private CAMessage OnMessage(CAClientConnection client, CAMessage msg)
        {
            lock (history)
            {
                Dictionary<string, DuplicateDetectDocument> batch;
                if (!batches.TryGetValue(client, out batch))
                    batches[client] = batch = new Dictionary<string, DuplicateDetectDocument>();

                if (msg.Type == CAMessageType.DuplicateDetectDocument)
                {
                    var doc = (DuplicateDetectDocument)msg;
                    foreach (var resubmitted in batch.Where(d => d.Value.SequenceNumber == doc.SequenceNumber).ToList())
                        batch.Remove(resubmitted.Key);
                    if (doc.Action != DocumentAction.Submit)
                        return null;

                    string key = Key(doc);
                    DuplicateDetectDocument earlier;
                    if (!batch.TryGetValue(key, out earlier))
                    {
                        history.TryGetValue(key, out earlier);
                        batch[key] = doc;
                    }
                    Console.WriteLine("{0} {1}: {2}", doc.SequenceNumber, key, earlier == null ? "clear" : "duplicate of " + earlier.SequenceNumber);
                    if (earlier == null)
                        return new DuplicateDetectDocument(DocumentAction.Clear, doc.Keys, doc.SequenceNumber, doc.Image, doc.Processed,
                            doc.BatchNumber, doc.InstanceName);
                    return new DuplicateDetectDocument(DocumentAction.DuplicateDetected, doc.Keys, doc.SequenceNumber, doc.Image,
                        doc.Processed, doc.BatchNumber, doc.InstanceName, earlier.Keys, earlier.SequenceNumber, earlier.Image,
                        earlier.Processed, earlier.BatchNumber, earlier.InstanceName);
                }
                if (msg.Type == CAMessageType.DuplicateDetectBatch)
                {
                    var action = ((DuplicateDetectBatch)msg).Action;
                    if (action == BatchAction.End)
                    {
                        foreach (var doc in batch)
                            if (!history.ContainsKey(doc.Key))
                                history.Add(doc.Key, doc.Value);
                        foreach (var old in history.OrderBy(d => d.Value.Processed).Take(Math.Max(0, history.Count - itemsLimit)).ToList())
                            history.Remove(old.Key);
                        Console.WriteLine("batch complete: {0} in history", history.Count);
                    }
                    batch.Clear();
                    if (action == BatchAction.End)
                        return new DuplicateDetectBatch(BatchAction.Complete);
                }
            }
            return null;
        }

        static int Main(string[] args)
        {
            var server = new DuplicateServer(int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : 50000);
            Console.WriteLine("duplicate server on port " + args[0]);
            Console.In.ReadLine();
            server.ShutDown();
            return 0;
        }
    }
}
