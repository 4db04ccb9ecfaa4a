using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using CAInterfaces;
using DepositProcessing;
using DepositProcessing.Devices;
using VelroTo;

namespace Examples
{
    /// <summary>
    /// ls-scan OUTDIR [ENDORSEMENT]: the deposit desk's part for the LS check scanner (010 LsScanner over
    /// 022 LsFamily): it hands in the dispatcher, the sequence numbers and the endorsement text, connects,
    /// scans the stack in the feeder (endorsed when ENDORSEMENT is given, "%s" is the item number),
    /// writes each document's front and rear TIFF to OUTDIR and prints its sequence number and MICR;
    /// a scanner error is printed as the RangerException it raises.
    /// </summary>
    static class LsScannerExample
    {
        /// <summary>Item numbers of the deposit: every scanned document takes the next one.</summary>
        internal class SequenceNumbers : ISequenceNumberProvider
        {
            public int CurrentSequenceNumber { get; private set; } = 1;

            public void IncrementSequenceNumber()
            {
                CurrentSequenceNumber++;
            }

            public void NewBatch()
            {
            }
        }

        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ls-scan OUTDIR [ENDORSEMENT]");
                return 2;
            }
            string outDir = args[0];
            Directory.CreateDirectory(outDir);

            Dispatcher dispatcher = DepositProcessingExample.StartDispatcher();

            int documents = 0, errors = 0;
            DateTime lastEvent = DateTime.Now;
            LsScanner scanner = new LsScanner(dispatcher, new SequenceNumbers(), new EndorsementTransformer(new RegistrySettings()));
            scanner.IncomingDocument += document =>
            {
                string name = Path.Combine(outDir, "item" + document.SequenceNumber);
                File.WriteAllBytes(name + "-front.tif", document.FrontImage);
                File.WriteAllBytes(name + "-back.tif", document.BackImage);
                Console.WriteLine("item {0}: {1} MICR {2}, front {3} bytes, back {4} bytes", document.SequenceNumber, document.DocType,
                    document.Micr, document.FrontImage.Length, document.BackImage.Length);
                documents++;
                lastEvent = DateTime.Now;
            };
            scanner.ExceptionEvent += error =>
            {
                Console.WriteLine("scanner error: {0} ({1})", error.ErrorType, error.Device);
                errors++;
                lastEvent = DateTime.Now;
            };
            scanner.PhysicalEndorsementEnabled = args.Length > 1;
            scanner.PhysicalEndorsement = args.Length > 1 ? args[1] : "";

            scanner.Connect();
            // The scanner reports Connected on its first status poll, two seconds after Connect.
            for (int i = 0; i < 50 && scanner.Status.State == ConnectionState.Connecting; i++)
                Thread.Sleep(100);
            if (scanner.Status.State != ConnectionState.Connected)
            {
                Console.WriteLine("not connected: " + scanner.Status.DisconnectReason);
                scanner.Disconnect();
                return 1;
            }
            Console.WriteLine("connected: " + scanner.Status.Name);

            lastEvent = DateTime.Now;
            scanner.StartCounting();
            // Documents arrive on the dispatcher; the stack is done when none has come for two seconds.
            while (DateTime.Now - lastEvent < TimeSpan.FromSeconds(2))
                Thread.Sleep(100);
            scanner.Disconnect();
            dispatcher.InvokeShutdown();
            Console.WriteLine("{0} documents, {1} errors", documents, errors);
            return errors == 0 ? 0 : 1;
        }
    }
}
