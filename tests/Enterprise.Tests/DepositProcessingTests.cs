using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DepositProcessing.Devices;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The 010 device jobs, run through the deposit example in its own process (see ExampleProcess).</summary>
    public class DepositProcessingTests : IDisposable
    {
        readonly ExampleProcess examples = new ExampleProcess();

        public void Dispose()
        {
            examples.Dispose();
        }

        /// <summary>One end of a socat pty pair at /dev/ttyUSBn (where Mono's SerialPort lists ports), the other ADDRESS.</summary>
        static Process SerialPair(string port, string address, bool oneWay = false)
        {
            File.Delete(port);  // a link a killed socat left behind
            var socat = Process.Start(new ProcessStartInfo("socat", (oneWay ? "-u " : "") + "pty,raw,echo=0,link=" + port + " " + address)
            {
                UseShellExecute = false
            });
            for (int wait = 0; !File.Exists(port) && wait < 50; wait++)
                Thread.Sleep(100);
            return socat;
        }

        [Fact]
        public void CounterCountsReachCashValueUpdatedAndTheReceiptReachesThePrinterPort()
        {
            string shim = ExampleProcess.TreeFile("stubs/SerialPty/libptymodem.so");
            string counter = ExampleProcess.TreeFile("stubs/SerialPty/jetscan-counter.sh");
            using (Process socat = SerialPair("/dev/ttyUSB360", "EXEC:\"" + counter + " 1 1 3 0 2 1 5 0 1\""))
            {
                // the counter reports after 1 s; the report waits on the line for a reader that opens later
                Thread.Sleep(3000);
                string counted = examples.Run("deposit classic /dev/ttyUSB360", shim);
                socat.Kill();
                Assert.Contains("counted 12 notes, $223: 3 x $1, 0 x $2, 2 x $5, 1 x $10, 5 x $20, 0 x $50, 1 x $100", counted);
            }

            string paper = Path.Combine(examples.Folder, "receipt.txt");
            using (Process socat = SerialPair("/dev/ttyUSB361", "OPEN:" + paper + ",creat", true))
            {
                examples.Run("deposit receipt /dev/ttyUSB361 DEPOSIT \"Total: 1,234.56 in 3 checks and 12 notes, two lines\"", shim);
                if (!socat.WaitForExit(2000))
                    socat.Kill();
            }
            File.Delete("/dev/ttyUSB361");
            Assert.Equal("DEPOSIT\nTotal: 1,234.56 in 3 checks and 12 notes\n", File.ReadAllText(paper));
        }

        [Fact]
        public void EngineAndServiceReturnAmountsAndQualityFailuresAndTheEngineCountsTheLicence()
        {
            string data = ExampleProcess.TreeFile("examples/data/amounts");
            string checks = Path.Combine(data, "check1.tif") + "=:021000021:123456789<1001 " + Path.Combine(data, "check3-dark.tif");

            string engine = examples.Run("deposit amount " + checks);
            Assert.Contains("item 1: amount \"125.00\" (90), legal \"125.00\" (90), MICR :021000021:123456789<1001, IQA Passed", engine);
            Assert.Matches("item 2: amount \"1050.10\" .* IQA Failed .*Too Dark", engine);
            Assert.Contains("licence: 24998 checks left", engine);

            var service = new CarLarService.CarLarService(5160);
            try
            {
                string served = examples.Run("deposit amount --service " + checks);
                Assert.Contains("item 1: amount \"125.00\" (95), legal \"125.00\" (95)", served);
                Assert.Contains("item 2: amount \"1050.10\" (95), legal \"1050.10\" (95), MICR , IQA Failed Document: TOODARK", served);
            }
            finally
            {
                service.ShutDown();
            }
        }

        [Fact]
        public void CommsSendsEncodedAmountsOnAndOtherChecksThroughTheEngineUnlessItIsOffOrTheLicenceExpired()
        {
            Func<string, string> comms = options =>
            {
                string hopper = Path.Combine(examples.Folder, "hopper");
                if (Directory.Exists(hopper))
                    Directory.Delete(hopper, true);
                Directory.CreateDirectory(hopper);
                foreach (string file in Directory.GetFiles(ExampleProcess.TreeFile("examples/data/hopper")))
                    File.Copy(file, Path.Combine(hopper, Path.GetFileName(file)));
                return examples.Run("deposit comms " + options + hopper);
            };
            string encoded = "item 1: amount \"00000125.00\" (100)";

            string routed = comms("");
            Assert.Contains(encoded, routed);
            Assert.Contains("item 2: amount \"\" (0), legal \"Long\" (0)", routed);  // the engine's answer: no amount on the image
            string off = comms("--engine-off ");
            Assert.Contains(encoded, off);
            Assert.Contains("item 2: amount \"Long\" (0)", off);  // no recognition
            examples.Run("licensing use 30000");
            string expired = comms("");
            Assert.Contains("licence: Expired", expired);
            Assert.Contains("item 2: amount \"Long\" (0)", expired);
        }

        [Fact]
        public void CommsRoutesTheBriraraChecksByTheirEncodedAmountOrThroughTheEngine()
        {
            using (var receiver = new ReceiverProcess(36022, false))
            using (var device = receiver.Device("JSB2", "127.0.0.1", "127.0.0.2"))
            {
                device.ImageFiles.AddRange(new[] { ExampleProcess.TreeFile("examples/data/amounts/check2.tif"), device.ImageFiles[1] });
                device.Documents.AddRange(new[] { new[] { "<000201< :021000021: 1234567890<$0000004250$" }, new[] { "<000202< :011000015: 55501234<" } });
                device.SubBatchesPerCount = 1;
                Assert.Equal("ACK;", device.Connect());
                string routed = examples.Run("deposit comms " + Directory.CreateDirectory(Path.Combine(examples.Folder, "empty")).FullName);
                Assert.Contains("item 1: amount \"00000042.50\" (100), legal \"\" (0), MICR <000201< :021000021: 1234567890<,", routed);
                Assert.Contains("item 2: amount \"37.45\" (90), legal \"37.45\" (90), MICR <000202<", routed);
            }
        }

        [Fact]
        public void BriraraThroughTheReceiverReservesTheDeviceSetsItsModeAndReceivesTheBatch()
        {
            using (var receiver = new ReceiverProcess(36021, false))
            using (var device = receiver.Device("JSB1", "127.0.0.1", "127.0.0.2"))
            {
                Assert.Equal("ACK;", device.Connect());
                device.CancelPocketInSubBatch = 2;
                device.Documents.AddRange(new[] { new[] { "USD", "20", "AB12345678C" }, new[] { "USD", "5", "CD12345678A" },
                    new[] { "T021000021T 555666777O 1001" }, new[] { "USD", "100", "EF12345678B" } });
                var client = new DataReceiverClient("127.0.0.1", ReceiverProcess.ClientPort);
                var brirara = new JetScanBrirara(client, new VelroTo.RegistrySettings());
                var documents = new System.Collections.Generic.List<string>();
                var modes = new System.Collections.Generic.List<ProcessingMode>();
                var ended = new ManualResetEventSlim();
                brirara.IncomingDocument += doc => { lock (documents) documents.Add(doc.SequenceNumber + " " + doc.DocType + " " + doc.Denomination + " " + doc.Micr); };
                brirara.ModeChanged += mode => { lock (modes) modes.Add(mode); };
                var subBatches = new System.Collections.Generic.List<string>();
                brirara.CashValueUpdated += totals => { lock (subBatches) subBatches.Add(totals.SubBatch + ": " + string.Join(", ", totals.Denominations.Select(d => d.Value + " x " + d.Key))); };
                brirara.BatchEnded += ended.Set;
                var invalidated = new System.Collections.Generic.List<uint>();
                brirara.DocumentsInvalidated += list => { lock (invalidated) invalidated.AddRange(list.InvalidDocuments); };
                try
                {
                    client.Connect();
                    for (int wait = 0; brirara.Status.State != DepositProcessing.ConnectionState.Connected && wait < 100; wait++)
                        Thread.Sleep(100);
                    Assert.Equal("JSB1", brirara.Status.SelectedSubDevice);
                    Assert.Equal(DepositProcessing.ConnectionState.Connected, brirara.Status.State);
                    brirara.SetMediaType(ProcessingMode.CHECK);
                    brirara.StartCounting();
                    Assert.True(ended.Wait(30000));
                    Assert.Equal(ProcessingMode.CHECK, Assert.Single(modes));
                    // the notes of each sub-batch's pocket; sub-batch 2's pocket was cancelled
                    Assert.Equal(new[] { "1: 1 x 5, 1 x 20", "2: " }, subBatches.ToArray());
                    // a note's denomination as the device enumerates it: 5 = $20, 3 = $5, 7 = $100
                    Assert.Equal(new[] { "1 Note 5 AB12345678C", "2 Note 3 CD12345678A", "3 Check 1 T021000021T 555666777O 1001", "4 Note 7 EF12345678B" }, documents);
                    Assert.Equal(new uint[] { 3, 4 }, invalidated.OrderBy(n => n));
                    brirara.Disconnect();
                    Assert.Equal("Manually disconnected from the briraRa", brirara.Status.DisconnectReason);
                }
                finally
                {
                    client.Disconnect();
                }
            }
        }

        [Fact]
        public void ScannerListIsWrittenWhenMissingAndReadBack()
        {
            string list = Path.Combine(Path.GetDirectoryName(typeof(ScannerManager).Assembly.Location), "scanners.xml");
            File.Delete(list);
            var written = new ScannerManager();
            Assert.Equal(new[] { "LS40", "LS100/7_13", "LS150", "LS515/6" }, written.ApprovedScanners.Select(s => s.Model));
            Assert.True(File.Exists(list));
            Assert.True(written.IsScannerApproved("WELVANIX Electronics", "LS150"));
            Assert.False(written.IsScannerApproved("WELVANIX Electronics", "LS200"));

            File.WriteAllText(list, File.ReadAllText(list).Replace("<Model>LS150</Model>", "<Model>LS200</Model>"));
            Assert.True(new ScannerManager().IsScannerApproved("WELVANIX Electronics", "LS200"));
            File.WriteAllText(list, File.ReadAllText(list).Replace("WELVANIX LS40", "Generic Ranger"));
            Assert.True(new ScannerManager().IsScannerApproved("Any Maker", "Any Model"));
            File.Delete(list);
        }
    }
}
