using System;
using System.Threading;
using DraviTia;
using quareDor;

namespace Examples
{
    /// <summary>
    /// 017 BriraraApi against a running DataReceiver: lists and connects a device, starts scanning and prints
    /// the documents and batch events, then does the same with batch reconciliation on.
    /// </summary>
    static class BriraraApiExample
    {
        public static int Run(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : (int)ServicePorts.DataReceiver;
            AutoResetEvent stopped = new AutoResetEvent(false);

            BriraraApi api = new BriraraApi();
            api.apiMsgEvent += msg =>
            {
                Console.WriteLine(Describe(msg));
                if (msg is CountingStopped)
                    stopped.Set();
            };
            try
            {
                ApiResultCode result = api.API_ClientInit(host, port);
                Console.WriteLine("ClientInit: " + result);
                if (result != ApiResultCode.Success)
                    return 1;

                string[] devices = new string[0];
                Console.WriteLine("ListAllDev: " + api.API_ListAllDev(ref devices) + " " + string.Join(", ", devices));
                Console.WriteLine("ListAvailDev: " + api.API_ListAvailDev(ref devices) + " " + string.Join(", ", devices));
                if (devices.Length == 0)
                    return 1;
                string device = devices[0];
                Console.WriteLine("ConnectDev " + device + ": " + api.API_ConnectDev(device));

                for (int pass = 0; pass < 2; pass++)
                {
                    if (pass == 1)
                        Console.WriteLine("EnableBatchReconciliation: " + api.API_EnableBatchReconciliation() + ", on: " + api.API_IsBatchReconciliationOn());
                    Console.WriteLine("StartScanning: " + api.API_StartScanning(device));
                    if (!stopped.WaitOne(30000))
                        Console.WriteLine("no CountingStopped within 30 s");
                }
                Console.WriteLine("DisconnectDev: " + api.API_DisconnectDev(device));
                return 0;
            }
            finally
            {
                api.Dispose();
            }
        }

        private static string Describe(CAMessage msg)
        {
            Document doc = msg as Document;
            if (doc != null)
                return "  Document " + doc.SequenceNumber + " " + doc.DocType + " " + doc.Currency + " " + doc.Denomination + " \"" + doc.Serial + "\"" +
                    " front " + (doc.FrontImage == null ? 0 : doc.FrontImage.Length) + " bytes, back " + (doc.BackImage == null ? 0 : doc.BackImage.Length) + " bytes";
            if (msg is StartBatch)
                return "  StartBatch " + ((StartBatch)msg).BatchNumber;
            if (msg is StartSub)
                return "  StartSub " + ((StartSub)msg).BatchNumber + "/" + ((StartSub)msg).SubBatchNumber;
            if (msg is EndSub)
                return "  EndSub " + ((EndSub)msg).BatchNumber + "/" + ((EndSub)msg).SubBatchNumber;
            if (msg is EndBatch)
                return "  EndBatch " + ((EndBatch)msg).BatchNumber;
            if (msg is ValDoc)
                return "  ValDoc " + string.Join(",", ((ValDoc)msg).ValidList);
            return "  " + msg.Type;
        }
    }
}
