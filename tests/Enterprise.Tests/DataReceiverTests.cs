using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraviTia;
using Microsoft.Win32;
using quareDor;
using ScannerDeviceStandIn;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The DataReceiver (008) run as its own process, with the scanner-device stand-in and clients on loopback.
    /// Client port 5156 is fixed by the code; the device port comes from the receiver's registry settings.
    /// </summary>
    public class ReceiverProcess : IDisposable
    {
        public const int ClientPort = 5156;
        public readonly string StorePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "receiver-" + Guid.NewGuid().ToString("N"))).FullName;
        public readonly int DevicePort;
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();
        private static readonly string BinDir = Path.GetDirectoryName(typeof(ReceiverProcess).Assembly.Location);

        /// <summary>Writes the receiver's settings and starts it in console mode or under mono-service.</summary>
        public ReceiverProcess(int devicePort, bool monoService)
        {
            DevicePort = devicePort;
            WaitPortFree(ClientPort);
            using (RegistryKey ports = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\ports"))
            {
                foreach (string name in ports.GetValueNames())
                    ports.DeleteValue(name);
                ports.SetValue("Port0", devicePort.ToString());
                ports.Flush();
            }
            using (RegistryKey paths = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\StoragePaths"))
            {
                paths.SetValue("StoragePath0", StorePath);
                paths.SetValue("WriteData", "True");
                paths.Flush();
            }
            using (RegistryKey logging = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Receiver\Logging"))
            {
                logging.SetValue("Console", "True");
                logging.SetValue("FileLogging", "False");
                logging.SetValue("LogLevel", "Info");
                logging.SetValue("LogFileBasePath", StorePath);
                logging.Flush();
            }
            string exe = Path.Combine(BinDir, "DataReceiver.exe");
            ProcessStartInfo start = monoService
                ? new ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(StorePath, "receiver.lock") + " \"" + exe + "\"")
                : new ProcessStartInfo("mono", "\"" + exe + "\" /console");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            WaitListening(ClientPort);
            WaitListening(devicePort);
        }

        public Process Process { get { return process; } }

        public string Output { get { lock (output) return output.ToString(); } }

        private static void WaitPortFree(int port)
        {
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    TcpListener probe = new TcpListener(IPAddress.Any, port);
                    probe.Start();
                    probe.Stop();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
        }

        private void WaitListening(int port)
        {
            if (!Listening(port))
                throw new Exception("receiver not listening on " + port + ":\n" + Output);
        }

        /// <summary>Waits up to 10 s until something listens on the port.</summary>
        public static bool Listening(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient probe = new TcpClient("127.0.0.1", port))
                        return true;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return false;
        }

        public ScannerDevice Device(string id, string controlIp, string dataIp, string type = "BRIRARA2")
        {
            ScannerDevice device = new ScannerDevice(id, type, "127.0.0.1", DevicePort, controlIp, dataIp);
            device.ImageFiles.Add(Path.Combine(BinDir, "images", "check-front.tif"));
            device.ImageFiles.Add(Path.Combine(BinDir, "images", "check-back.tif"));
            return device;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(10000);
            }
            Directory.Delete(StorePath, true);
        }
    }

    /// <summary>A DraviTia client of the receiver that keeps every message it gets.</summary>
    public class ReceiverClient : IDisposable
    {
        private readonly CAClient client;
        private readonly List<CAMessage> inbox = new List<CAMessage>();
        private readonly ManualResetEvent connected = new ManualResetEvent(false);

        public ReceiverClient()
        {
            client = new CAClient();
            client.IgnoreInvokeCheck = true;
            client.MessageReceived += msg => { lock (inbox) { inbox.Add(msg); Monitor.PulseAll(inbox); } return null; };
            client.HostConnected += () => { connected.Set(); return null; };
            client.connect("127.0.0.1", ReceiverProcess.ClientPort);
            Assert.True(connected.WaitOne(10000), "client not connected");
        }

        public void Send(CAMessage msg)
        {
            client.Send(msg);
        }

        /// <summary>Takes the first message of type T (that matches) received so far or within the time given.</summary>
        public T Expect<T>(Func<T, bool> match = null, int seconds = 10) where T : CAMessage
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            lock (inbox)
            {
                while (true)
                {
                    T found = inbox.OfType<T>().FirstOrDefault(m => match == null || match(m));
                    if (found != null)
                    {
                        inbox.Remove(found);
                        return found;
                    }
                    TimeSpan left = until - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                        throw new Exception("no " + typeof(T).Name + "; received: " + string.Join(", ", inbox.Select(m => m.Type)));
                    Monitor.Wait(inbox, left);
                }
            }
        }

        public T Request<T>(CAMessage msg, Func<T, bool> match = null) where T : CAMessage
        {
            Send(msg);
            return Expect(match);
        }

        public void Dispose()
        {
            client.ShutDown();
        }
    }

    public class DataReceiverServiceTests
    {
        [Fact]
        public void UnderMonoServiceTheReceiverBroadcastsItsStatusAndEndsOnTerm()
        {
            using (ReceiverProcess receiver = new ReceiverProcess(34011, true))
            {
                using (ReceiverClient client = new ReceiverClient())
                {
                    CAReceiverStatusMessage status = client.Expect<CAReceiverStatusMessage>(m => m.Operation == OperationMode.Broadcast, 15);
                    Assert.Equal("Service Running", status.ServiceStatus);
                    Assert.True(status.DemoMode);
                    Assert.Equal(1, status.ConnectionLimit);
                }
                Process.Start("kill", "-TERM " + receiver.Process.Id).WaitForExit();
                Assert.True(receiver.Process.WaitForExit(15000), "receiver still running after SIGTERM:\n" + receiver.Output);
                Assert.Contains("OnStop", receiver.Output);
            }
        }
    }

    /// <summary>The receiver in console mode, shared by the tests of one class.</summary>
    public class ReceiverConsole : ReceiverProcess
    {
        public ReceiverConsole() : base(34010, false) { }
    }

    public class DataReceiverTests : IClassFixture<ReceiverConsole>
    {
        private readonly ReceiverProcess receiver;

        public DataReceiverTests(ReceiverConsole receiver)
        {
            this.receiver = receiver;
            WaitNoDevices();
        }

        // devices of an earlier test are swept once their sockets are gone
        private static void WaitNoDevices()
        {
            using (ReceiverClient client = new ReceiverClient())
            {
                for (int i = 0; i < 50; i++)
                {
                    if (client.Request<DevList>(new ListAllDev(OperationMode.GetParameter)).DeviceList.Count == 0)
                        return;
                    Thread.Sleep(200);
                }
            }
        }

        [Fact]
        public void DeviceGetsAckAndADeviceOverTheDemoConnectionLimitIsRefused()
        {
            using (ScannerDevice first = receiver.Device("LIM1", "127.0.0.1", "127.0.0.2"))
            using (ScannerDevice second = receiver.Device("LIM2", "127.0.0.3", "127.0.0.4"))
            using (ReceiverClient client = new ReceiverClient())
            {
                Assert.Equal("ACK;", first.Connect());
                Assert.Equal("NAK,CONNECTION_LIMIT_REACHED;", second.Connect());
                Assert.Equal(new[] { "LIM1" }, client.Request<DevList>(new ListAllDev(OperationMode.GetParameter)).DeviceList);
                Assert.True(File.Exists(Path.Combine(receiver.StorePath, "LIM1", "LIM1.xml")));
            }
        }

        [Fact]
        public void DeviceOfUnknownTypeIsRefusedAndNotCountedAgainstTheLimit()
        {
            using (ScannerDevice unknown = receiver.Device("ODD1", "127.0.0.5", "127.0.0.6", "SORTER9"))
            using (ScannerDevice device = receiver.Device("ODD2", "127.0.0.1", "127.0.0.2"))
            using (ReceiverClient client = new ReceiverClient())
            {
                Assert.Equal("NAK,Invalid Device Type;", unknown.Connect());
                Assert.Empty(client.Request<DevList>(new ListAllDev(OperationMode.GetParameter)).DeviceList);
                Assert.Equal("ACK;", device.Connect());
            }
        }

        [Fact]
        public void BatchWithTwoSubBatchesIsStoredAndRelayedToTheClient()
        {
            using (ScannerDevice device = receiver.Device("BAT1", "127.0.0.1", "127.0.0.2"))
            using (ReceiverClient client = new ReceiverClient())
            {
                Assert.Equal("ACK;", device.Connect());
                client.Request<DevConnected>(new ConnectDev(OperationMode.SetParameter, "BAT1"));
                client.Request<Ack>(new StartCounting(OperationMode.SetParameter));

                client.Expect<CountingStarted>();
                string batch = client.Expect<StartBatch>().BatchNumber;
                byte[] front = File.ReadAllBytes(device.ImageFiles[0]), back = File.ReadAllBytes(device.ImageFiles[1]);
                for (int sub = 1; sub <= 2; sub++)
                {
                    Assert.Equal(batch, client.Expect<StartSub>(m => m.SubBatchNumber == "00" + sub).BatchNumber);
                    for (uint seq = (uint)(2 * sub - 1); seq <= 2 * sub; seq++)
                    {
                        Document doc = client.Expect<Document>(m => m.SequenceNumber == seq);
                        Assert.Equal("Check", doc.DocType);
                        Assert.Equal("T011000015T 1234567890O " + seq.ToString("0000"), doc.Serial);
                        Assert.Equal(front, doc.FrontImage);
                        Assert.Equal(back, doc.BackImage);
                    }
                    Assert.Equal(new[] { (2 * sub - 1).ToString(), (2 * sub).ToString() }, client.Expect<ValDoc>().ValidList);
                    client.Expect<EndSub>(m => m.SubBatchNumber == "00" + sub);
                }
                client.Expect<EndBatch>(m => m.BatchNumber == batch);
                client.Expect<CountingStopped>();

                string deviceDir = Path.Combine(receiver.StorePath, "BAT1");
                string batchDir = Directory.GetDirectories(deviceDir).Single();
                string batchXml = Path.Combine(batchDir, batch + ".xml");
                for (int i = 0; i < 50 && !File.ReadAllText(batchXml).Contains("<EndTime>"); i++)
                    Thread.Sleep(100);
                Assert.Contains("<SubBatchCount>2</SubBatchCount>", File.ReadAllText(batchXml));
                Assert.Contains("<DeviceType>BRIRARA2</DeviceType>", File.ReadAllText(Path.Combine(deviceDir, "BAT1.xml")));
                string[] subDirs = Directory.GetDirectories(batchDir).OrderBy(d => d).ToArray();
                Assert.Equal(2, subDirs.Length);
                for (int sub = 0; sub < 2; sub++)
                {
                    Assert.Contains("<DocumentCount>2</DocumentCount>", File.ReadAllText(Path.Combine(subDirs[sub], "00" + (sub + 1) + ".xml")));
                    Assert.Contains("<DocumentNumber>" + (2 * sub + 2) + "</DocumentNumber>", File.ReadAllText(Directory.GetFiles(subDirs[sub], "valid*.xml").Single()));
                    // per document a declare packet and two image packets
                    string[] packets = Directory.GetFiles(subDirs[sub], "*.dat");
                    Assert.Equal(6, packets.Length);
                    Assert.Equal(2, packets.Count(p => EndsWith(File.ReadAllBytes(p), front)));
                }
            }
        }

        private static bool EndsWith(byte[] data, byte[] tail)
        {
            return data.Length >= tail.Length && data.Skip(data.Length - tail.Length).SequenceEqual(tail);
        }

        [Fact]
        public void ClientControlCommandsReachTheDeviceAndItsAnswersComeBack()
        {
            using (ScannerDevice device = receiver.Device("CTL1", "127.0.0.1", "127.0.0.2"))
            using (ReceiverClient client = new ReceiverClient())
            {
                device.Documents.AddRange(new[] { new[] { "USD", "20", "AB12345678C" }, null });
                Assert.Equal("ACK;", device.Connect());
                OperationMode set = OperationMode.SetParameter, get = OperationMode.GetParameter;
                Assert.Equal("1.0", client.Request<ReceiverInit>(new ClientInit(set, "1.0")).ProtocolVersion);
                Assert.Contains("CTL1", client.Request<DevList>(new ListAllDev(get)).DeviceList);
                Assert.Contains("CTL1", client.Request<AvailDevList>(new ListAvailDev(get)).DeviceList);
                Assert.Equal(-150, int.Parse(client.Request<Nak>(new ConnectDev(set, "NONE")).Code));
                client.Request<DevConnected>(new ConnectDev(set, "CTL1"));
                Assert.DoesNotContain("CTL1", client.Request<AvailDevList>(new ListAvailDev(get)).DeviceList);

                client.Request<Ack>(new StartCountingN(set, 2));
                client.Expect<CountingStarted>();
                client.Expect<Document>(m => m.SequenceNumber == 2);
                client.Expect<CountingStopped>();
                client.Request<Ack>(new StopCounting(set));
                client.Expect<CountingStopped>();
                client.Request<Ack>(new GetMachineStatus(get));
                Assert.Equal("IDLE", client.Expect<MachineStatus>().MachineState);
                client.Request<Ack>(new SetDevCfg(set, "800", "ON", "COUNT", "MIXED", "EUR", "300", "FRONT", "8"));
                Assert.Equal("EUR", client.Expect<DevCfg>().Currency);
                client.Request<Ack>(new GetDevCfg(get));
                Assert.Equal("300", client.Expect<DevCfg>().Dpi);
                client.Request<Ack>(new SetDevCfgEx(set, "900", "OFF", "SORT", "GBP", "ON", "200", "FULL", "BOTH", "8", "ON", "300", "FULL", "BOTH", "1",
                    "OFF", "200", "FULL", "FRONT", "1", "OFF", "100", "FULL", "FRONT", "1", "ON"));
                Assert.Equal("GBP", client.Expect<DevCfgEx>().Currency);
                client.Request<Ack>(new GetDevCfgEx(get));
                Assert.Equal("SORT", client.Expect<DevCfgEx>().Mode);
                client.Request<Ack>(new GetCounts(get));
                // the check count, then each note denomination with its count
                CountValues counts = client.Expect<CountValues>();
                Assert.Equal("1 20 1", counts.CheckCount + " " + string.Join(",", counts.Denominations) + " " + string.Join(",", counts.Counts));
                client.Request<Ack>(new SetDoubleDetect(set, false));
                Assert.Equal("DOUBLEDETECT_OFF", client.Expect<MachineStatus>().SensorStatus);
                client.Request<Ack>(new PauseProcessing(set));
                Assert.Equal("PAUSED", client.Expect<MachineStatus>().MachineState);
                client.Request<Ack>(new ResumeProcessing(set));
                Assert.Equal("IDLE", client.Expect<MachineStatus>().MachineState);
                client.Request<Ack>(new ReadyToFeed(get));
                Assert.Equal("1", client.Expect<ReadyToFeedStatus>().DocumentsPresent);
                client.Request<Ack>(new DisconnectDev(set, "CTL1"));
                Assert.Contains("CTL1", client.Request<AvailDevList>(new ListAvailDev(get)).DeviceList);
                Assert.Equal(-1, int.Parse(client.Request<Nak>(new StartCounting(set)).Code));

                string[] commands;
                lock (device.CommandsReceived)
                    commands = device.CommandsReceived.Select(c => c.Split(',')[1].Trim().TrimEnd(';')).ToArray();
                Assert.Equal(new[] { "STARTCOUNTINGN", "STOPCOUNTING", "MACHINESTATUS", "SETDEVCFG", "GETDEVCFG", "SETDEVCFGEX", "GETDEVCFGEX",
                    "GETCOUNTS", "SETDOUBLESDETECTION", "PAUSEPROCESSING", "RESUMEPROCESSING", "READYTOFEED" }, commands);
            }
        }

        [Fact]
        public void AdministrationSetsAndQueriesLoggingPathsLicenceAndServiceState()
        {
            using (ScannerDevice device = receiver.Device("ADM1", "127.0.0.1", "127.0.0.2"))
            using (ReceiverClient client = new ReceiverClient())
            {
                Assert.Equal("ACK;", device.Connect());
                OperationMode set = OperationMode.SetParameter, get = OperationMode.GetParameter;

                client.Send(new CALogConfigMessage(set, true, false, "Level4", receiver.StorePath));
                Assert.Equal("Level4", client.Expect<CALogConfigMessage>().LoggingLevel);
                // an unknown level changes nothing, neither the level nor the switches beside it
                client.Send(new CALogConfigMessage(set, false, true, "NoSuchLevel", receiver.StorePath));
                CALogConfigMessage unchanged = client.Request<CALogConfigMessage>(new CALogConfigMessage(get));
                Assert.Equal("Level4 True False", unchanged.LoggingLevel + " " + unchanged.ConsoleLogging + " " + unchanged.FileLogging);
                client.Send(new CALogConfigMessage(set, true, false, "Level3", receiver.StorePath));
                Assert.Equal("Level3", client.Request<CALogConfigMessage>(new CALogConfigMessage(get), m => m.LoggingLevel == "Level3").LoggingLevel);

                string other = Path.Combine(receiver.StorePath, "other");
                Assert.Equal(other, client.Request<CAPathsMessage>(new CAPathsMessage(set, other)).Path);
                Assert.Equal(other, client.Request<CAPathsMessage>(new CAPathsMessage(get)).Path);
                client.Request<CAPathsMessage>(new CAPathsMessage(set, receiver.StorePath));

                // a key that does not decode to this machine changes nothing: the demo stays
                CALicenseMessage licence = client.Request<CALicenseMessage>(new CALicenseMessage(set, Encoding.ASCII.GetBytes("SystemID=1&ConnectionLimit=50")));
                Assert.True(licence.DemoMode);
                Assert.Equal(1, licence.ConnectionLimit);
                licence = client.Request<CALicenseMessage>(new CALicenseMessage(get));
                Assert.Equal(OperationMode.Response, licence.Operation);
                Assert.True(licence.DemoMode && licence.DemoDuration > 0);

                client.Send(new CAReceiverStatusMessage(set, "Pause"));
                client.Expect<CAReceiverStatusMessage>(m => m.ServiceStatus == "Service Paused" && m.Operation == OperationMode.Broadcast);
                Assert.Equal("Service Paused", client.Request<CAReceiverStatusMessage>(new CAReceiverStatusMessage(get), m => m.Operation == OperationMode.Response).ServiceStatus);
                client.Send(new CAReceiverStatusMessage(set, "Resume"));
                client.Expect<CAReceiverStatusMessage>(m => m.ServiceStatus == "Service Resumed");
                CAReceiverStatusMessage status = client.Request<CAReceiverStatusMessage>(new CAReceiverStatusMessage(get), m => m.Operation == OperationMode.Response);
                Assert.Equal("Service Running", status.ServiceStatus);
                Assert.Equal(1, status.DeviceCount);

                // XML carries the receiver's "\r" line ends as "\n"
                string enhanced = client.Request<CAReceiverEnhancedStatusMessage>(new CAReceiverEnhancedStatusMessage(get)).EnhancedStatus.Replace('\r', '\n');
                Assert.StartsWith("ADM1\nNot In Batch\nNot In Subbatch\nSockets:\n", enhanced);
                Assert.Contains("Files backlogged 0", enhanced);
            }
        }

        [Fact]
        public void BriraraApiScansTheDeviceWithBatchReconciliation()
        {
            using (ScannerDevice device = receiver.Device("API1", "127.0.0.1", "127.0.0.2"))
            using (BriraraApi api = new BriraraApi())
            {
                Assert.Equal("ACK;", device.Connect());
                List<CAMessage> events = new List<CAMessage>();
                ManualResetEvent stopped = new ManualResetEvent(false);
                api.apiMsgEvent += msg => { lock (events) events.Add(msg); if (msg is CountingStopped) stopped.Set(); };
                Assert.Equal(ApiResultCode.Success, api.API_ClientInit("127.0.0.1", ReceiverProcess.ClientPort));
                string[] devices = null;
                Assert.Equal(ApiResultCode.Success, api.API_ListAvailDev(ref devices));
                Assert.Equal(new[] { "API1" }, devices);
                Assert.Equal(ApiResultCode.Success, api.API_ConnectDev("API1"));
                api.API_EnableBatchReconciliation();
                Assert.Equal(ApiResultCode.Success, api.API_StartScanning("API1"));
                Assert.True(stopped.WaitOne(20000));

                lock (events)
                {
                    Assert.Equal(new uint[] { 1, 2, 3, 4 }, events.OfType<Document>().Select(d => d.SequenceNumber));
                    // with reconciliation a document is handed on just before the ValDoc that confirms it
                    int firstValDoc = events.FindIndex(m => m is ValDoc);
                    Assert.Equal(2, events.Take(firstValDoc).OfType<Document>().Count());
                    Assert.IsType<CountingStopped>(events.Last());
                }
                Assert.Equal(ApiResultCode.Success, api.API_DisconnectDev("API1"));
            }
        }

        [Fact]
        public void BriraraApiKeepsItsSubscriberWhenTheReceiverIsLostAndConnectsAgain()
        {
            List<CAMessage> events = new List<CAMessage>();
            CAHost first = new CAHost(36013), second = null;
            using (BriraraApi api = new BriraraApi())
            {
                try
                {
                    api.apiMsgEvent += msg => { lock (events) events.Add(msg); };
                    Init(api, first, 36013);
                    first.ShutDown();
                    for (int wait = 0; wait < 50 && !Seen<CAErrorMessage>(events); wait++)
                        Thread.Sleep(100);
                    Assert.True(Seen<CAErrorMessage>(events), "no loss reported");
                    // without a subscriber the next init is a fatal error that ends the process
                    Assert.NotNull(typeof(BriraraApi).GetField("apiMsgEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(api));

                    second = new CAHost(36014);
                    Init(api, second, 36014);
                    second.Broadcast(new Error(OperationMode.Broadcast, "E1"));
                    for (int wait = 0; wait < 50 && !Seen<Error>(events); wait++)
                        Thread.Sleep(100);
                    Assert.True(Seen<Error>(events), "no message after the new init");
                }
                finally
                {
                    if (second != null)
                        second.ShutDown();
                }
            }
        }

        /// <summary>
        /// Inits the API against a plain host once it listens (the API gives up after one failed connect), then waits
        /// until the host has taken the connection in (it shuts down and broadcasts to those alone): the probe and the API.
        /// </summary>
        static void Init(BriraraApi api, CAHost host, int port)
        {
            int accepted = 0;
            host.ClientConnected += client => Interlocked.Increment(ref accepted);
            Assert.True(ReceiverProcess.Listening(port));
            Assert.Equal(ApiResultCode.Success, api.API_ClientInit("127.0.0.1", port));
            for (int wait = 0; wait < 50 && accepted < 2; wait++)
                Thread.Sleep(100);
        }

        static bool Seen<T>(List<CAMessage> events)
        {
            lock (events)
                return events.OfType<T>().Any();
        }
    }
}
