using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using CAInterfaces;
using DepositLicensing;
using DepositProcessing;
using DepositProcessing.Devices;
using VelroTo;

namespace Examples
{
    /// <summary>
    /// deposit JOB ...: the deposit desk's part for the 010 device layer. It hands in the dispatcher and the
    /// settings, starts the device class of the job and prints what the device class raises.
    /// </summary>
    static class DepositProcessingExample
    {
        /// <summary>The desk's settings; the device layer reads JetScanPort.</summary>
        class Settings : ISettings
        {
            public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };
            public bool MultiBatch { get; set; }
            public bool IQUA { get; set; }
            public bool DupeDetect { get; set; }
            public bool IclCreation { get; set; }
            public string CoinComPort { get; set; }
            public string PrinterComPort { get; set; }
            public bool CarLar { get; set; }
            public bool AutoBatchEnd { get; set; }
            public bool AutoDetectDepositSlip { get; set; }
            public bool DecimalInput { get; set; }
            public int LowConfidenceLevel { get; set; }
            public int MediumConfidenceLevel { get; set; }
            public string lastReportSavePath { get; set; }
            public string lastExportSavePath { get; set; }
            public int AutoPromptThreshold { get; set; }
            public bool MicrPrompt { get; set; }
            public int MaxFileAge { get; set; }
            public bool UserMicrCorrection { get; set; }
            public bool UserADUsers { get; set; }
            public bool DefaultToCurrentUser { get; set; }
            public bool AutoPrint { get; set; }
            public int FileViewLimit { get; set; }
            public string AdminGroup { get; set; }
            public string UserGroup { get; set; }
            public string AutoExportPath { get; set; }
            public bool AutoExport { get; set; }
            public bool PhysicalEndorsementEnabled { get; set; }
            public string PhysicalEndorsement { get; set; }
            public string ScannerName { get; set; }
            public bool BriraraEnabled { get; set; }
            public bool RangerEnabled { get; set; }
            public bool FeedContinuously { get; set; }
            public string JetScanPort { get; set; }

            public void saveSettings()
            {
            }
        }

        public static int Run(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "";
            string[] rest = args.Skip(1).ToArray();
            switch (job)
            {
                case "scanners": return Scanners(rest);
                case "classic": return Classic(rest);
                case "receipt": return Receipt(rest);
                case "amount": return Amount(rest);
                case "comms": return Comms(rest);
                case "brirara": return Brirara(rest);
                default:
                    Console.Error.WriteLine("usage: deposit scanners [MAKE MODEL] | classic PORT | receipt PORT LINE... | amount [--service] CHECK.tif[=MICR]..."
                        + " | comms [--service] [--engine-off] HOPPER | brirara HOST PORT [SLIP|CHECK|CURRENCY|GENERIC]");
                    return 2;
            }
        }

        /// <summary>The desk's UI thread: a dispatcher the device classes post their events to.</summary>
        internal static Dispatcher StartDispatcher()
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            });
            ui.IsBackground = true;
            ui.Start();
            ready.Wait();
            return dispatcher;
        }

        /// <summary>scanners [MAKE MODEL]: the approved scanner list (scanners.xml beside DepositProcessing.dll).</summary>
        static int Scanners(string[] args)
        {
            var manager = new ScannerManager();
            foreach (Scanner scanner in manager.ApprovedScanners)
                Console.WriteLine("{0}: {1} {2}, endorses: {3}", scanner.Name, scanner.Make, scanner.Model, scanner.CanEndorse);
            if (args.Length == 2)
                Console.WriteLine("{0} {1} approved: {2}", args[0], args[1], manager.IsScannerApproved(args[0], args[1]));
            return 0;
        }

        /// <summary>classic PORT: counts reported by the JetScan Classic counter on serial PORT, until one arrives (20 s).</summary>
        static int Classic(string[] args)
        {
            var counted = new ManualResetEventSlim();
            var counter = new JetScanClassic(StartDispatcher(), new Settings { JetScanPort = args[0] });
            counter.CashValueUpdated += totals =>
            {
                Console.WriteLine("counted {0} notes, ${1}: {2}", totals.Batch, totals.SubBatch,
                    string.Join(", ", totals.Denominations.Select(d => d.Value + " x $" + d.Key)));
                counted.Set();
            };
            return counted.Wait(20000) ? 0 : 1;
        }

        /// <summary>receipt PORT LINE...: prints a receipt on the serial receipt printer at PORT.</summary>
        static int Receipt(string[] args)
        {
            var printer = new ReceiptPrinter();
            printer.openPort(args[0]);
            foreach (string line in args.Skip(1))
                printer.writeLine(line);
            printer.close();
            return 0;
        }

        /// <summary>
        /// The amount recognition: the engine (AmountRecognition over DalriDor) or, with --service, the CAR/LAR
        /// service on localhost:5160 (ARServiceConnection). Connects and waits up to 10 s for it.
        /// </summary>
        static IAmountRecognition ConnectRecognition(bool service, Dispatcher dispatcher)
        {
            IAmountRecognition recognition = service ? (IAmountRecognition)new ARServiceConnection()
                : new AmountRecognition(new RegistrySettings(), dispatcher);
            recognition.IquaEnabled = true;
            recognition.Connect();
            for (int wait = 0; recognition.Status.State != ConnectionState.Connected && wait < 100; wait++)
                Thread.Sleep(100);
            Console.WriteLine("{0}: {1} {2}", recognition.Status.Name, recognition.Status.State, recognition.Status.DisconnectReason);
            return recognition;
        }

        static void Print(ProcessedCheck check)
        {
            Console.WriteLine("item {0}: amount \"{1}\" ({2}), legal \"{3}\" ({4}), MICR {5}, IQA {6} {7}", check.Name, check.Car, check.CarConfidence,
                check.Lar, check.LarConfidence, check.BriraraMicr, check.IQUA, string.Join("; ", check.iquaErrors));
        }

        /// <summary>
        /// amount [--service] CHECK.tif[=MICR]...: submits each front image (with its MICR line) for CAR/LAR and
        /// IQA and prints the results; the licence counts each document sent to the engine.
        /// </summary>
        static int Amount(string[] args)
        {
            bool service = args.Contains("--service");
            string[] checks = args.Where(a => a != "--service").ToArray();
            var results = new CountdownEvent(checks.Length);
            IAmountRecognition recognition = ConnectRecognition(service, StartDispatcher());
            recognition.CarLarResultsReceived += check =>
            {
                Print(check);
                results.Signal();
            };
            Console.WriteLine("licence: " + DepositLicense.License.RemainingChecks + " checks left");
            uint sequence = 0;
            foreach (string check in checks)
            {
                string[] fileAndMicr = check.Split(new[] { '=' }, 2);
                recognition.CarLarDocument(new ScannerDocument("Check", "1", ++sequence, fileAndMicr.Length > 1 ? fileAndMicr[1] : "",
                    File.ReadAllBytes(fileAndMicr[0]), null));
            }
            bool all = results.Wait(20000);
            Console.WriteLine("licence: " + DepositLicense.License.RemainingChecks + " checks left, " + DepositLicense.License.EngineStatus);
            DepositLicense.License.saveLicense();
            recognition.Disconnect();
            return all ? 0 : 1;
        }

        /// <summary>
        /// comms [--service] [--engine-off] HOPPER: DepositComms over the LS scanner (its stand-in feeds the
        /// documents in HOPPER), the briraRa through the Data Receiver on localhost (when it is connected within
        /// 3 s, it counts in CHECK mode after the LS stack) and the amount recognition (not connected with
        /// --engine-off); prints each ProcessedCheck the routing yields.
        /// </summary>
        static int Comms(string[] args)
        {
            bool service = args.Contains("--service"), engineOff = args.Contains("--engine-off");
            Environment.SetEnvironmentVariable("LSFAMILY_FEEDER", args.Last());
            Dispatcher dispatcher = StartDispatcher();
            var registry = new RegistrySettings();
            IAmountRecognition recognition = engineOff
                ? (IAmountRecognition)new AmountRecognition(registry, dispatcher)
                : ConnectRecognition(service, dispatcher);
            var scanner = new LsScanner(dispatcher, new LsScannerExample.SequenceNumbers(), new EndorsementTransformer(registry));
            var receiver = new DataReceiverClient("localhost", (int)DraviTia.ServicePorts.DataReceiver);
            var brirara = new JetScanBrirara(receiver, registry);
            var comms = new DepositComms(brirara, recognition, scanner) { CarLarEnabled = true };
            DateTime last = DateTime.Now;
            int checks = 0;
            comms.ProcessedCheckEvent += check =>
            {
                Print(check);
                checks++;
                last = DateTime.Now;
            };
            scanner.ExceptionEvent += error => Console.WriteLine("scanner error: " + error.ErrorType);
            receiver.Connect();
            scanner.Connect();
            for (int wait = 0; scanner.Status.State != ConnectionState.Connected && wait < 50; wait++)
                Thread.Sleep(100);
            Console.WriteLine("licence: " + DepositLicense.License.EngineStatus);
            last = DateTime.Now;
            scanner.StartCounting();
            // the stack is done when no check has come for three seconds
            while (DateTime.Now - last < TimeSpan.FromSeconds(3))
                Thread.Sleep(100);
            scanner.Disconnect();
            for (int wait = 0; brirara.Status.State != ConnectionState.Connected && wait < 30; wait++)
                Thread.Sleep(100);
            Console.WriteLine("briraRa: {0} {1}", brirara.Status.State, brirara.Status.SelectedSubDevice);
            if (brirara.Status.State == ConnectionState.Connected)
            {
                brirara.SetMediaType(ProcessingMode.CHECK);
                last = DateTime.Now;
                brirara.StartCounting();
                while (DateTime.Now - last < TimeSpan.FromSeconds(3))
                    Thread.Sleep(100);
                brirara.Disconnect();
            }
            receiver.Disconnect();
            DepositLicense.License.saveLicense();
            recognition.Disconnect();
            return checks > 0 ? 0 : 1;
        }

        /// <summary>
        /// brirara HOST PORT [MODE]: the briraRa through the Data Receiver at HOST:PORT: the device list comes in and
        /// the device is reserved, the media type is set (MODE), counting starts, and the documents, cash values,
        /// invalidated documents, mode changes and the batch end are printed; then the device is released.
        /// </summary>
        static int Brirara(string[] args)
        {
            var receiver = new DataReceiverClient(args[0], int.Parse(args[1]));
            var brirara = new JetScanBrirara(receiver, new RegistrySettings());
            var batchEnded = new ManualResetEventSlim();
            brirara.Status.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "State")
                    Console.WriteLine("briraRa {0} {1}: {2} {3}", brirara.Status.SelectedSubDevice, brirara.Status.State,
                        brirara.Status.DisconnectReason, brirara.Status.DisconnectResolution);
            };
            brirara.IncomingDocument += doc => Console.WriteLine("document {0}: {1} {2}, MICR {3}, front {4} bytes, back {5} bytes",
                doc.SequenceNumber, doc.DocType, doc.Denomination, doc.Micr, doc.FrontImage.Length, doc.BackImage.Length);
            brirara.CashValueUpdated += totals => Console.WriteLine("cash values, batch {0} sub-batch {1}: {2}", totals.Batch, totals.SubBatch,
                string.Join(", ", totals.Denominations.Select(d => d.Value + " x " + d.Key)));
            brirara.DocumentsInvalidated += list => Console.WriteLine("invalidated: " + string.Join(", ", list.InvalidDocuments));
            brirara.ModeChanged += mode => Console.WriteLine("mode: " + mode);
            brirara.BatchEnded += () =>
            {
                Console.WriteLine("batch ended");
                batchEnded.Set();
            };

            receiver.Connect();
            for (int wait = 0; brirara.Status.State != ConnectionState.Connected && wait < 200; wait++)
                Thread.Sleep(100);
            bool ended = false;
            if (brirara.Status.State == ConnectionState.Connected)
            {
                if (args.Length > 2)
                {
                    brirara.SetMediaType((ProcessingMode)Enum.Parse(typeof(ProcessingMode), args[2]));
                    Thread.Sleep(1000);
                }
                brirara.StartCounting();
                ended = batchEnded.Wait(60000);
                brirara.Disconnect();
                Thread.Sleep(500);
            }
            receiver.Disconnect();
            return ended ? 0 : 1;
        }
    }
}
