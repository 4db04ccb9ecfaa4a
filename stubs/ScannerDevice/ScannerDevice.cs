// Stand-in for a scanner/counting device (BRIRARA2, ELROLIA, i400, LCSSIM) that talks to the
// DataReceiver (008) on its device port. The real devices are not available; this plays their side
// of the protocol: DEVINIT on a control socket, data sockets from the declared addresses that echo
// the receiver's ping, GETTIME, batches with sub-batches and image packets built from TIFF files
// (each document a US-dollar note with its denomination and serial, or a check with its MICR),
// VALDOC, ENDSUB and ENDBATCH with the counts and denominations of the valid documents, and answers
// to the receiver's commands (STARTCOUNTING, MACHINESTATUS, GET/SETDEVCFG(EX), GETCOUNTS,
// PAUSE/RESUMEPROCESSING, READYTOFEED, ...).
// Image packet layouts: 019_EvbeVio/src/ELROLIADataFileParsing.cs (ELROLIA, BRIRARA2, i400) and
// 019_EvbeVio/src/OrgDataFileParsing.cs (LCSSIM).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScannerDeviceStandIn
{
    public class ScannerDevice : IDisposable
    {
        public readonly string DeviceId;
        public readonly string DeviceType;
        private readonly IPEndPoint receiver;
        private readonly IPAddress controlIp;
        private readonly IPAddress dataIp;

        /// <summary>TIFF files; document n uses file 2n as front and 2n+1 as back (wrapping round).</summary>
        public List<string> ImageFiles = new List<string>();
        /// <summary>What document n is (wrapping round): { currency, value 1-100, serial } for a note, { MICR } for a check
        /// in US dollars; null or none: a check whose MICR ends in its sequence number.</summary>
        public List<string[]> Documents = new List<string[]>();
        // a note's packet carries the device's enumeration of its denomination (enumeration n = NoteValues[n - 1]),
        // which the importer maps back through the Denominations table (018_VELLENODataBase/CurrencyDef.xml)
        private static readonly decimal[] NoteValues = { 1, 2, 5, 10, 20, 50, 100 };
        public int SubBatchesPerCount = 2;
        public int DocumentsPerSubBatch = 2;
        /// <summary>A sub-batch (1-based) whose pocket the operator cancels instead of validating it; 0 = none.</summary>
        public int CancelPocketInSubBatch;
        /// <summary>Time a document takes to reach the pocket; it is validated (VALDOC) after that.</summary>
        public int StackingMilliseconds = 100;
        /// <summary>Every command the receiver sent, as received.</summary>
        public readonly List<string> CommandsReceived = new List<string>();
        public event Action<string> Log;

        private Socket control;
        private Socket data;
        private readonly object controlLock = new object();
        private readonly BlockingCollection<string> replies = new BlockingCollection<string>();
        private readonly BlockingCollection<string> commands = new BlockingCollection<string>();
        private volatile bool paused;
        private volatile bool stopRequested;
        private volatile bool counting;
        private bool doubleDetect = true;
        private uint sequenceNumber;
        private int batchCounter;
        // what the last batch sent, for GETCOUNTS
        private List<string[]> lastBatchSent = new List<string[]>();
        private string lastBatch = "", lastSubBatch = "";
        // SETDEVCFG values: speed, autostart, mode, depmode, currency, dpi, facing, depth
        private string[] devCfg = { "1200", "OFF", "COUNT", "NORMAL", "USD", "200", "BOTH", "1" };
        private string[] devCfgEx = ("1200,OFF,COUNT,USD,CURRENCY,ON,200,FULL,BOTH,8,CHECK,ON,200,FULL,BOTH,1," +
                                     "TICKET,ON,200,FULL,FRONT,1,GENERIC,OFF,100,FULL,FRONT,1,SLIP,OFF").Split(',');

        public ScannerDevice(string deviceId, string deviceType, string host, int port, string controlAddress, string dataAddress)
        {
            DeviceId = deviceId;
            DeviceType = deviceType;
            receiver = new IPEndPoint(IPAddress.Parse(host), port);
            controlIp = IPAddress.Parse(controlAddress);
            dataIp = IPAddress.Parse(dataAddress);
        }

        private bool IsLcsSim { get { return DeviceType == "LCSSIM"; } }
        private int PingSize { get { return IsLcsSim ? 16 : 49; } }
        // LCSSIM messages carry no ';' terminator
        private string End { get { return IsLcsSim ? "" : ";"; } }

        /// <summary>Signs on; returns the receiver's reply to DEVINIT ("ACK;", "NAK,...;", "ACK", "NAK").</summary>
        public string Connect()
        {
            control = Open(controlIp);
            string devinit = "CONTROL,DEVINIT," + DeviceId + "," + DeviceType + "," + controlIp + "," + dataIp;
            if (DeviceType == "ELROLIA" || DeviceType == "i400")
                devinit += "," + dataIp;
            devinit += End;
            Send(control, devinit);
            string reply = ReadControlFrame();
            Trace("DEVINIT -> " + reply);
            if (!reply.StartsWith("ACK"))
                return reply;

            new Thread(ControlReader) { IsBackground = true, Name = DeviceId + " control" }.Start();
            new Thread(CommandWorker) { IsBackground = true, Name = DeviceId + " commands" }.Start();

            data = Open(IsLcsSim ? controlIp : dataIp);
            data.ReceiveTimeout = 10000;
            byte[] ping = ReadExactly(data, PingSize);
            data.Send(ping);
            Trace("data socket ready");
            return reply;
        }

        private Socket Open(IPAddress local)
        {
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            s.Bind(new IPEndPoint(local, 0));
            s.Connect(receiver);
            return s;
        }

        /// <summary>GETTIME, then one batch: sub-batches of documents (front and back image each), VALDOC, ENDSUB, ENDBATCH.</summary>
        public void RunBatch(int documentLimit)
        {
            if (!IsLcsSim)
                Request("CONTROL,GETTIME;");
            // numeric, as the output writers read batch and sub-batch numbers
            string batch = (++batchCounter).ToString("000") + DateTime.Now.ToString("HHmmss");
            if (!Request("CONTROL,STARTBATCH," + DeviceId + "," + Now() + "," + batch + End).StartsWith("ACK"))
                return;
            lastBatch = batch;
            lastBatchSent = new List<string[]>();
            int subBatches = 0;
            int sent = 0;
            List<string[]> batchDocuments = new List<string[]>();
            for (int s = 1; s <= SubBatchesPerCount && sent < documentLimit && !stopRequested; s++)
            {
                string sub = s.ToString("000");
                // the receiver refuses a new sub-batch while it still takes images of the last one
                string reply;
                for (int tries = 0; (reply = Request("CONTROL,STARTSUB," + DeviceId + "," + Now() + "," + batch + "," + sub + End)).StartsWith("NAK,STARTSUB,INSUBBATCH") && tries < 50; tries++)
                    Thread.Sleep(100);
                if (!reply.StartsWith("ACK"))
                    break;
                lastSubBatch = sub;
                subBatches++;
                List<string> valid = new List<string>();
                List<string[]> validDocuments = new List<string[]>();
                for (int d = 0; d < DocumentsPerSubBatch && sent < documentLimit && !stopRequested; d++)
                {
                    while (paused)
                        Thread.Sleep(50);
                    uint seq = ++sequenceNumber;
                    string[] document = SendDocument(seq, sent);
                    validDocuments.Add(document);
                    lastBatchSent.Add(document);
                    Thread.Sleep(StackingMilliseconds);
                    valid.Add(seq.ToString());
                    sent++;
                }
                if (s == CancelPocketInSubBatch)
                {
                    Request("CONTROL,POCKETCANCELLED,0;");
                    valid.Clear();
                    validDocuments.Clear();
                }
                if (!IsLcsSim && valid.Count > 0)
                    Request("CONTROL,VALDOC," + DeviceId + "," + string.Join(",", valid) + End);
                Request("CONTROL,ENDSUB," + DeviceId + "," + Now() + "," + batch + "," + sub + "," + valid.Count + Totals(validDocuments, 1) + End);
                batchDocuments.AddRange(validDocuments);
            }
            Request("CONTROL,ENDBATCH," + DeviceId + "," + Now() + "," + batch + "," + subBatches + Totals(batchDocuments, 5) + End);
            Trace("batch " + batch + " sent: " + sent + " documents in " + subBatches + " sub-batches");
        }

        // ENDSUB fields 7-12 / ENDBATCH fields 6-15 as the adapter hands them on (ELROLIADataAdapter SendEndSub/SendEndBatch):
        // note value, note count, check count, ticket count (none are sent), unused fields, then the notes as
        // "CUR:denomination_count:..." (the first note's currency; checks only: USD)
        private string Totals(List<string[]> documents, int unusedFields)
        {
            if (IsLcsSim)
                return ""; // the LCSSIM adapter reads no totals
            List<decimal> notes = NoteValuesOf(documents);
            string list = documents.Where(d => d.Length == 3).Select(n => n[0]).DefaultIfEmpty("USD").First()
                          + string.Concat(notes.GroupBy(n => n).OrderBy(g => g.Key).Select(g => ":" + g.Key.ToString(CultureInfo.InvariantCulture) + "_" + g.Count()));
            return "," + notes.Sum().ToString(CultureInfo.InvariantCulture) + "," + notes.Count + "," + (documents.Count - notes.Count) + ",0"
                   + new string(',', unusedFields + 1) + list;
        }

        private static List<decimal> NoteValuesOf(List<string[]> documents)
        {
            return documents.Where(d => d.Length == 3).Select(n => decimal.Parse(n[1], CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>Sends document number index (0-based) and returns what it is (see Documents).</summary>
        private string[] SendDocument(uint seq, int index)
        {
            byte[] front = File.ReadAllBytes(ImageFiles[(2 * index) % ImageFiles.Count]);
            byte[] back = File.ReadAllBytes(ImageFiles[(2 * index + 1) % ImageFiles.Count]);
            string[] document = (Documents.Count > 0 ? Documents[index % Documents.Count] : null) ?? new[] { "T011000015T 1234567890O " + seq.ToString("0000") };
            if (IsLcsSim)
            {
                SendLcsImage(front);
                return document;
            }
            data.Send(ImagePacket(2, seq, 0, 2, document, new byte[0]));
            data.Send(ImagePacket(1, seq, 0, 0, document, front));
            data.Send(ImagePacket(1, seq, 1, 0, document, back));
            return document;
        }

        // ELROLIA/BRIRARA2/i400 packet: 49-byte header, serial or MICR line, TIFF (a note, or a check in US dollars)
        private static byte[] ImagePacket(int packetType, uint seq, byte facing, byte imageCount, string[] document, byte[] tiff)
        {
            bool note = document.Length == 3;
            byte[] serial = Encoding.ASCII.GetBytes(tiff.Length > 0 ? document[document.Length - 1] : "");
            MemoryStream packet = new MemoryStream();
            BinaryWriter w = new BinaryWriter(packet);
            w.Write(packetType);
            w.Write(49 + serial.Length + tiff.Length);
            w.Write(seq);
            w.Write(facing);
            w.Write((byte)(note ? 2 : 0));  // note or check
            w.Write(imageCount);
            w.Write((byte)serial.Length);
            w.Write(Encoding.ASCII.GetBytes(note ? document[0] : "USD"));
            // a check's denomination is 1, as the LS scanner gives it (0 with no serial is an unknown document)
            string enumeration = note ? (Array.IndexOf(NoteValues, decimal.Parse(document[1], CultureInfo.InvariantCulture)) + 1).ToString() : "1";
            w.Write(Encoding.ASCII.GetBytes(enumeration.PadRight(8, '\0')));
            w.Write((short)0);
            w.Write(new byte[20]);
            w.Write(serial);
            w.Write(tiff);
            return packet.ToArray();
        }

        // LCSSIM packet: 16-byte header, 28-byte diagnostic data, template (none), TIFF; the receiver acknowledges it
        private void SendLcsImage(byte[] tiff)
        {
            int width = 0, height = 0;
            using (Image image = Image.FromStream(new MemoryStream(tiff)))
            {
                width = image.Width;
                height = image.Height;
            }
            MemoryStream packet = new MemoryStream();
            BinaryWriter w = new BinaryWriter(packet);
            w.Write(1);
            w.Write(16 + 28 + tiff.Length);
            w.Write(0);
            w.Write(tiff.Length);
            w.Write((uint)height);
            w.Write((uint)width);
            w.Write(20);
            byte[] serial = new byte[16];
            Encoding.ASCII.GetBytes("LB" + (sequenceNumber).ToString("00000000")).CopyTo(serial, 0);
            w.Write(serial);
            w.Write(tiff);
            data.Send(packet.ToArray());
            byte[] ack = ReadExactly(data, 16);
            Trace("image acknowledged (type " + BitConverter.ToInt32(ack, 0) + ")");
        }

        // ---- control socket ----

        private static void Send(Socket s, string message)
        {
            byte[] body = Encoding.ASCII.GetBytes(message);
            byte[] frame = new byte[4 + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
            body.CopyTo(frame, 4);
            s.Send(frame);
        }

        /// <summary>Sends a control message and waits for the receiver's reply to it.</summary>
        private string Request(string message)
        {
            lock (controlLock)
            {
                Send(control, message);
                string reply;
                if (!replies.TryTake(out reply, 10000))
                    reply = "(no reply)";
                Trace(message + " -> " + reply);
                return reply;
            }
        }

        /// <summary>Sends a control message the receiver does not answer.</summary>
        private void Notify(string message)
        {
            lock (controlLock)
            {
                Send(control, message);
                Trace(message);
            }
        }

        private string ReadControlFrame()
        {
            byte[] first = ReadExactly(control, 1);
            // the LCSSIM adapter replies "ACK" / "NAK" without a length
            if (IsLcsSim && (first[0] == 'A' || first[0] == 'N'))
                return (char)first[0] + Encoding.ASCII.GetString(ReadExactly(control, 2));
            byte[] rest = ReadExactly(control, 3);
            int length = BitConverter.ToInt32(new byte[] { first[0], rest[0], rest[1], rest[2] }, 0);
            return Encoding.ASCII.GetString(ReadExactly(control, length));
        }

        private static byte[] ReadExactly(Socket s, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = s.Receive(buffer, read, count - read, SocketFlags.None);
                if (n == 0)
                    throw new IOException("connection closed");
                read += n;
            }
            return buffer;
        }

        private void ControlReader()
        {
            try
            {
                while (true)
                {
                    string frame = ReadControlFrame();
                    if (frame.StartsWith("ACK") || frame.StartsWith("NAK") || frame.StartsWith("SETTIME"))
                    {
                        replies.Add(frame);
                        continue;
                    }
                    lock (CommandsReceived)
                        CommandsReceived.Add(frame);
                    Trace("command: " + frame);
                    string command = Field(frame, 1);
                    if (command == "PAUSEPROCESSING")
                        paused = true;
                    else if (command == "RESUMEPROCESSING")
                        paused = false;
                    else if (command == "STOPCOUNTING")
                        stopRequested = true;
                    commands.Add(frame);
                }
            }
            catch (Exception x)
            {
                Trace("control socket closed: " + x.Message);
            }
        }

        private static string Field(string frame, int index)
        {
            string[] fields = frame.TrimEnd(';').Split(',');
            return index < fields.Length ? fields[index].Trim() : "";
        }

        private void CommandWorker()
        {
            foreach (string frame in commands.GetConsumingEnumerable())
            {
                try
                {
                    Answer(frame);
                }
                catch (Exception x)
                {
                    Trace("answer to " + frame + " failed: " + x.Message);
                }
            }
        }

        private string State { get { return paused ? "PAUSED" : counting ? "COUNTING" : "IDLE"; } }

        private string MachineStatus()
        {
            return "CONTROL,MACHINESTATUS," + State + ",NONE,DOUBLEDETECT_" + (doubleDetect ? "ON" : "OFF") + ";";
        }

        private void Answer(string frame)
        {
            if (IsLcsSim)
                return; // the LCSSIM adapter only knows the batch protocol
            string[] fields = frame.TrimEnd(';').Split(',');
            switch (Field(frame, 1))
            {
                case "STARTCOUNTING":
                    StartCounting(int.MaxValue);
                    break;
                case "STARTCOUNTINGN":
                    StartCounting(int.Parse(Field(frame, 2)));
                    break;
                case "STOPCOUNTING":
                    if (!counting)
                        Request("CONTROL,COUNTINGSTOPPED;");
                    break;
                case "MACHINESTATUS":
                case "PAUSEPROCESSING":
                case "RESUMEPROCESSING":
                    Request(MachineStatus());
                    break;
                case "SETDOUBLESDETECTION":
                    doubleDetect = Field(frame, 2) == "ON";
                    Request(MachineStatus());
                    break;
                case "SETDEVCFG":
                    if (fields.Length >= 10)
                        Array.Copy(fields, 2, devCfg, 0, 8);
                    Notify("CONTROL,DEVCFG,1.0," + string.Join(",", devCfg) + ";");
                    break;
                case "GETDEVCFG":
                    Notify("CONTROL,DEVCFG,1.0," + string.Join(",", devCfg) + ";");
                    break;
                case "SETDEVCFGEX":
                    if (fields.Length >= 2 + devCfgEx.Length)
                        Array.Copy(fields, 2, devCfgEx, 0, devCfgEx.Length);
                    Notify("CONTROL,DEVCFGEX,1.0," + string.Join(",", devCfgEx) + ";");
                    break;
                case "GETDEVCFGEX":
                    Notify("CONTROL,DEVCFGEX,1.0," + string.Join(",", devCfgEx) + ";");
                    break;
                case "GETCOUNTS":
                    // the check count, then a denomination value and count for each kind of note sent in the last batch
                    List<decimal> notes = NoteValuesOf(lastBatchSent);
                    Notify("CONTROL,COUNTVALUES," + lastBatch + "," + lastSubBatch + "," + (lastBatchSent.Count - notes.Count)
                           + string.Concat(notes.GroupBy(n => n).OrderBy(g => g.Key).Select(g => "," + g.Key.ToString(CultureInfo.InvariantCulture) + "," + g.Count())) + ";");
                    break;
                case "READYTOFEED":
                    Request("CONTROL,READYTOFEEDSTATUS," + (ImageFiles.Count > 0 ? "1" : "0") + ",0;");
                    break;
            }
        }

        private void StartCounting(int documentLimit)
        {
            if (counting)
                return;
            counting = true;
            stopRequested = false;
            new Thread(() =>
            {
                try
                {
                    Request("CONTROL,COUNTINGSTARTED;");
                    if (ImageFiles.Count > 0)
                        RunBatch(documentLimit);
                }
                catch (Exception x)
                {
                    Trace("counting failed: " + x.Message);
                }
                finally
                {
                    counting = false;
                    try { Request("CONTROL,COUNTINGSTOPPED;"); } catch (Exception) { }
                }
            }) { IsBackground = true, Name = DeviceId + " counting" }.Start();
        }

        private static string Now()
        {
            return DateTime.Now.ToString(new CultureInfo("en-US"));
        }

        private void Trace(string line)
        {
            if (Log != null)
                Log(DeviceId + ": " + line);
        }

        public void Dispose()
        {
            commands.CompleteAdding();
            foreach (Socket s in new[] { data, control })
            {
                if (s == null)
                    continue;
                try { s.Close(); } catch (Exception) { }
            }
        }
    }
}
