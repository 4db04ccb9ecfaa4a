using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using EvbeVio;
using Microsoft.Win32;
using VELLENODataBase;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Data import (019 file route, 018 back ends, 024 output): receiver folders are written by the
    /// adapters' own receive path, then loaded the way the import example loads them.
    /// </summary>
    public class DataImportTests : IDisposable
    {
        const string DatabaseKey = "SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database";
        const int ServicePort = 33040;
        // 240x100 bitonal CCITT G4 TIFF
        static readonly byte[] G4Tiff = Convert.FromBase64String("SUkqADQAAAD/ycDwV////////////////////4/8yBgeDH//////////////8f+ACACAAA0AAAEDAAEAAADwAAAAAQEDAAEAAABkAAAAAgEDAAEAAAABAAAAAwEDAAEAAAAEAAAABgEDAAEAAAAAAAAACgEDAAEAAAABAAAAEQEEAAEAAAAIAAAAEgEDAAEAAAABAAAAFQEDAAEAAAABAAAAFgEDAAEAAABkAAAAFwEEAAEAAAArAAAAHAEDAAEAAAABAAAAKQEDAAIAAAAAAAEAAAAAAA==");

        readonly string root = Path.Combine(Path.GetTempPath(), "dataimport-" + Guid.NewGuid().ToString("N"));
        readonly string receiver, output;

        public DataImportTests()
        {
            receiver = Path.Combine(root, "receiver");
            output = Path.Combine(root, "out");
            Directory.CreateDirectory(output);
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Receiver\\StoragePaths").SetValue("StoragePath0", receiver);
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\StoragePath").SetValue("DocumentStoragePath", output);
            Settings("IMSDBFree", "IMSNESTEDXMLOUT", "JPEG", "70", "");
        }

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        static void Settings(string database, string outFileType, string imageType, string compression, string connection)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DatabaseKey))
            {
                key.SetValue("DatabaseType", database);
                key.SetValue("OUTFileType", outFileType);
                key.SetValue("ImageOutType", imageType);
                key.SetValue("ImageOutCompression", compression);
                key.SetValue("ConnectionString", connection);
                key.SetValue("URL", connection);
                key.SetValue("username", "inserter");
                key.SetValue("password", "");
                key.SetValue("domainname", "LOCAL");
            }
        }

        void OutputRoot()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DatabaseKey))
            {
                key.SetValue("DBFreeOutputRoot", output);
                key.SetValue("DBFreeInterimPath", Path.Combine(root, "interim"));
            }
        }

        // ---- receiver folders written by the adapters' receive path ----

        static byte[] Packet(int type, uint seq, byte facing, byte docType, string currency, string denomination, string number)
        {
            byte[] serial = Encoding.ASCII.GetBytes(number);
            byte[] tiff = type == 1 ? G4Tiff : new byte[0];
            MemoryStream packet = new MemoryStream();
            BinaryWriter w = new BinaryWriter(packet);
            w.Write(type);
            w.Write(49 + serial.Length + tiff.Length);
            w.Write(seq);
            w.Write(facing);
            w.Write(docType);
            w.Write((byte)(type == 2 ? 2 : 0));
            w.Write((byte)serial.Length);
            w.Write(Encoding.ASCII.GetBytes(currency.PadRight(3)));
            w.Write(Encoding.ASCII.GetBytes(denomination.PadRight(8, '\0')));
            w.Write((short)2013);
            w.Write(new byte[20]);
            w.Write(serial);
            w.Write(tiff);
            return packet.ToArray();
        }

        static DeviceDataAdapter Receive(string devinit)
        {
            DeviceDataAdapter adapter = new DeviceArbitrator().GetDeviceClass(Encoding.UTF8.GetBytes(devinit));
            // as the receiver's writer: raw packets are stored as .dat
            adapter.WriteDataToDisk += (path, data) =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(Path.GetExtension(path) == "" ? path + ".dat" : path, data);
            };
            adapter.DeleteDataFromDisk += path => { };
            adapter.ApplicationMessageEvent += msg => { };
            adapter.BatchStartEvent += () => BatchRejection.Allowed;
            adapter.ProcessMessage(Encoding.UTF8.GetBytes(devinit));
            return adapter;
        }

        // one ELROLIA batch: note 1 (serial corrected), check 2, ticket 3, note 4 declared invalid,
        // unknown document 5 that a denomination correction makes a note; batch 1001, sub-batch 1;
        // with secondSubBatch, sub-batch 2 holds note 6 and check 7
        void WriteElroliaBatch(string deviceId, int firstDocument, int lastDocument, bool end, bool secondSubBatch = false)
        {
            DeviceDataAdapter adapter = Receive("CONTROL,DEVINIT," + deviceId + ",ELROLIA,127.0.0.1,127.0.0.1,127.0.0.1;");
            string now = "12/18/2026 10:00:00";
            if (firstDocument == 1)
            {
                adapter.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,STARTBATCH," + deviceId + "," + now + ",1001;"));
                adapter.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,STARTSUB," + deviceId + "," + now + ",1001,1;"));
            }
            string[][] documents =
            {
                new[] { "2", "USD", "5", "AB12345678C" },
                new[] { "0", "USD", "0", "T011000015T 1234567890O 0002" },
                new[] { "1", "USD", "0", "123456789012345678" },
                new[] { "2", "USD", "3", "CD87654321E" },
                new[] { "0", "", "0", "UNKNOWN" },
                new[] { "2", "USD", "5", "EF11223344G" },
                new[] { "0", "USD", "0", "T011000015T 1234567890O 0007" },
            };
            SendDocuments(adapter, documents, firstDocument, lastDocument);
            if (!end)
                return;
            SendControls(adapter, "VALDOC," + deviceId + ",1,2,3,5", "INVALDOC," + deviceId + ",4", "OCRCorrection,SerialNumber,1,AB12345679C",
                         "DENOMCorrection,5,USD,4", "ENDSUB," + deviceId + "," + now + ",1001,1,5");
            if (secondSubBatch)
            {
                SendControls(adapter, "STARTSUB," + deviceId + "," + now + ",1001,2");
                SendDocuments(adapter, documents, 6, 7);
                SendControls(adapter, "VALDOC," + deviceId + ",6,7", "ENDSUB," + deviceId + "," + now + ",1001,2,2");
            }
            SendControls(adapter, "ENDBATCH," + deviceId + "," + now + ",1001," + (secondSubBatch ? 2 : 1));
        }

        static void SendDocuments(DeviceDataAdapter adapter, string[][] documents, int firstDocument, int lastDocument)
        {
            for (int d = firstDocument; d <= lastDocument; d++)
            {
                string[] doc = documents[d - 1];
                byte type = byte.Parse(doc[0]);
                adapter.ProcessMessage(Packet(2, (uint)d, 0, type, doc[1], doc[2], ""));
                adapter.ProcessMessage(Packet(1, (uint)d, 0, type, doc[1], doc[2], doc[3]));
                adapter.ProcessMessage(Packet(1, (uint)d, 1, type, doc[1], doc[2], doc[3]));
                Thread.Sleep(15);
            }
        }

        static void SendControls(DeviceDataAdapter adapter, params string[] controls)
        {
            foreach (string control in controls)
            {
                Thread.Sleep(15);
                adapter.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL," + control + ";"));
            }
        }

        // ---- the inserter's part ----

        static string[] Files(string dir, string pattern)
        {
            return Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).OrderBy(f => File.GetLastWriteTimeUtc(f)).ThenBy(f => f).ToArray();
        }

        static bool IsTable(string file, string table)
        {
            return XDocument.Load(file).Root.Elements().First().Name.LocalName == table;
        }

        // device file, batch file, sub-batch file, then the packets and lists in the order written; ended
        // sub-batch and batch are completed when finished is set
        DeviceDataAdapter Import(string deviceId, bool finished, Func<string, bool> take = null)
        {
            string deviceDir = Path.Combine(receiver, deviceId);
            string deviceFile = Path.Combine(deviceDir, deviceId + ".xml");
            DeviceDataAdapter adapter = new DeviceArbitrator().GetDeviceClass(deviceFile);
            Assert.True(adapter.LoadFile(deviceFile));
            string[] xml = Files(deviceDir, "*.xml").Where(f => f != deviceFile).ToArray();
            string batchFile = xml.First(f => IsTable(f, "Batch"));
            string subFile = xml.First(f => IsTable(f, "SubBatch"));
            adapter.LoadFile(batchFile);
            adapter.LoadFile(subFile);
            foreach (string file in Files(deviceDir, "*.dat").Concat(xml.Where(f => f != batchFile && f != subFile)).Where(take ?? (f => true)).OrderBy(f => File.GetLastWriteTimeUtc(f)))
                adapter.LoadFile(file);
            if (finished)
            {
                Assert.True(adapter.LoadFile(subFile));
                adapter.FlushSubBatchInfo();
                Assert.True(adapter.LoadFile(batchFile));
                adapter.FlushBatchInfo();
            }
            return adapter;
        }

        // the ticket and LCSSIM adapters keep no BatchInProcess: FlushBatchInfo completes the batch in the
        // database, then fails on the missing ActiveBatch, as the import example reports it
        static void Complete(DeviceDataAdapter adapter)
        {
            try
            {
                adapter.FlushBatchInfo();
            }
            catch (NullReferenceException)
            {
            }
        }

        // the writer works on its own thread: wait until the files are there and no longer grow
        static string[] WaitForOutput(string dir, string pattern, int count)
        {
            long last = -1;
            for (int i = 0; i < 100; i++)
            {
                FileInfo[] files = new DirectoryInfo(dir).GetFiles(pattern);
                long size = files.Sum(f => f.Length);
                if (files.Length >= count && files.All(f => f.Length > 0) && size == last)
                    return files.Select(f => f.FullName).ToArray();
                last = size;
                Thread.Sleep(100);
            }
            return new DirectoryInfo(dir).GetFiles(pattern).Select(f => f.FullName).ToArray();
        }

        static string Text(XElement element, string name)
        {
            return (string)element.Element(name);
        }

        [Fact]
        public void ImportWithoutDatabaseWritesTheValidDocumentsAsNestedXml()
        {
            OutputRoot();
            WriteElroliaBatch("DEV1", 1, 5, true);
            Import("DEV1", true);

            string[] written = WaitForOutput(output, "*.xml", 1);
            Assert.Single(written);
            XElement batch = XDocument.Load(written[0]).Root;
            Assert.Equal("1001", Text(batch, "BatchNumber"));
            XElement documents = batch.Element("SubBatch").Element("Documents");
            var notes = documents.Elements("Note").ToDictionary(n => Text(n, "SequenceNumber"));
            Assert.Equal(new[] { "1", "5" }, notes.Keys.OrderBy(k => k));
            Assert.Equal("AB12345679C", Text(notes["1"], "SerialNumber"));
            // enumerations 5 and 4 are $20 and $10 in CurrencyDef.xml
            Assert.Equal("20", Text(notes["1"], "Denomination"));
            Assert.Equal("10", Text(notes["5"], "Denomination"));
            Assert.Equal("T011000015T 1234567890O 0002", Text(documents.Element("Check"), "MicrNumber"));
            Assert.Equal("123456789012345678", Text(documents.Element("Ticket"), "Barcode"));
            foreach (XElement doc in documents.Elements())
            {
                Assert.True(File.Exists(Text(doc, "FrontImagePath")));
                Assert.True(File.Exists(Text(doc, "RearImagePath")));
            }
        }

        [Theory]
        [InlineData("IMSXMLOUT", "*.xml", 1)]
        [InlineData("NONE", "*.*", 0)]
        public void OutFileTypeChoosesTheWriter(string outFileType, string pattern, int count)
        {
            OutputRoot();
            Settings("IMSDBFree", outFileType, "JPEG", "70", "");
            WriteElroliaBatch("DEV2", 1, 5, true);
            Import("DEV2", true);

            string[] written = WaitForOutput(output, pattern, count);
            Assert.Equal(count, written.Length);
            Assert.Equal(10, Directory.GetFiles(Path.Combine(output, "DEV2", "1001", "1"), "*.jpg").Length);
            if (outFileType == "IMSXMLOUT")
            {
                DataSet plain = new DataSet();
                plain.ReadXml(written[0]);
                Assert.Equal(2, plain.Tables["Notes"].Rows.Count);
            }
        }

        [Fact]
        public void CiffWriterTakesTheValidDocumentsOfEverySubBatch()
        {
            WriteElroliaBatch("DEV4", 1, 5, true, true);
            string ciff = Path.Combine(root, "ciff");
            using (ExampleProcess examples = new ExampleProcess())
                Assert.Contains("1 batches completed, output written to", examples.Run("import " + receiver + " " + ciff + " IMSDBFree IMSELAVONOUT"));

            // EBCDIC records: notes 1 and 6 (the corrected unknown document 5 keeps no valid flag); the first check as
            // the BAT record, then check 7; each trailer counts the records of both sub-batches
            Encoding ebcdic = Encoding.GetEncoding("IBM500");
            string notes = ebcdic.GetString(File.ReadAllBytes(Directory.GetFiles(ciff, "*-Notes.ciff").Single()));
            string checks = ebcdic.GetString(File.ReadAllBytes(Directory.GetFiles(ciff, "*-Checks.ciff").Single()));
            Assert.Contains("HEADER", notes);
            Assert.Contains("USBECSOSI NOT", notes);
            Assert.Contains("AB12345679C", notes);
            Assert.Contains("EF11223344G", notes);
            Assert.Contains("2       TRAILER", notes);
            Assert.Contains("USBECSOSI BAT", checks);
            Assert.Contains("2       TRAILER", checks);
            // the header's date and 24-hour time (with hundredths) are when it was written
            DateTime written = DateTime.ParseExact(notes.Substring(28, 16), "yyyyMMddHHmmssff", System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(Math.Abs((DateTime.Now - written).TotalMinutes) < 10);
        }

        static string Reply(DeviceDataAdapter adapter, string control)
        {
            byte[] reply = adapter.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL," + control + ";"));
            return Encoding.UTF8.GetString(reply, 4, reply.Length - 4);
        }

        [Fact]
        public void ElroliaSubBatchesAreForcedClearedAndGivenTheirLateMessages()
        {
            DeviceDataAdapter adapter = Receive("CONTROL,DEVINIT,DEV7,ELROLIA,127.0.0.1,127.0.0.1,127.0.0.1;");
            string now = "12/18/2026 10:00:00";
            Assert.Equal("ACK;", Reply(adapter, "STARTBATCH,DEV7," + now + ",1001"));
            // an image before any sub-batch has started has nowhere to go and is dropped
            Assert.Null(adapter.ProcessMessage(Packet(1, 1, 0, 2, "USD", "5", "AB12345678C")));
            Assert.Equal("ACK;", Reply(adapter, "STARTSUB,DEV7," + now + ",1001,1"));
            // FORCESUB ends the open sub-batch and starts the next
            Assert.Equal("ACK;", Reply(adapter, "FORCESUB,DEV7," + now + ",1001,2"));
            // a ticket's virtual document carries one value
            Assert.Equal("ACK;", Reply(adapter, "VIRTUALDOC,3,TICKET,123456789012345678"));
            Assert.Contains("<Value1>123456789012345678</Value1>", File.ReadAllText(Directory.GetFiles(receiver, "VirtualDocument*.xml", SearchOption.AllDirectories).Single()));
            // document 3 is valid but its images never come: sub-batch and batch wait for them
            Assert.Equal("ACK;", Reply(adapter, "VALDOC,DEV7,3"));
            Assert.Equal("ACK;", Reply(adapter, "ENDSUB,DEV7," + now + ",1001,2,1"));
            Assert.Equal("ACK;", Reply(adapter, "ENDBATCH,DEV7," + now + ",1001,2"));
            // until an ENDSUB with count -1 clears the waiting sub-batch
            Assert.Equal("ACK;", Reply(adapter, "ENDSUB,DEV7," + now + ",1001,2,-1"));
        }

        [Fact]
        public void NestedXmlWriterLeavesNoFileForADataSetItCannotWrite()
        {
            OutputRoot();
            VELLENODirectOut.VELLENODirectOut writer = VELLENODirectOut.VELLENODirectOutArbitrator.GetDirectOut();
            writer.initializeOutput();
            foreach (string name in new[] { "broken", "whole" })
            {
                DataSet data = new DataSet(name);
                data.Tables.Add("Batch").Columns.AddRange(new[] { new DataColumn("Parameter"), new DataColumn("Value") });
                data.Tables["Batch"].Rows.Add("BatchNumber", "1001");
                // the broken set's sub-batch row lacks the columns the writer reads
                data.Tables.Add("Subbatch").Columns.Add("SubbatchID");
                if (name == "broken")
                    data.Tables["Subbatch"].Rows.Add("1");
                writer.Write(data);
            }
            Assert.Single(WaitForOutput(output, "whole.xml", 1));
            Assert.False(File.Exists(Path.Combine(output, "broken.xml")));
        }

        [Fact]
        public void ImagesAreWrittenInTheImageOutTypeAndCompression()
        {
            OutputRoot();
            VELLENODatabase database = DatabaseArbitrator.GetDatabaseConnection();
            database.FindDevice("IMG1");
            long batch = database.SetBatchInfo("IMG1", 0, "2002", "t0", "", "1", new string[6], null);
            database.SetSubBatchInfo("IMG1", batch, 0, "1", "t0", "", "6", new string[6]);
            string folder = Path.Combine(output, "IMG1", "2002", "1");
            Func<string, string, string, byte[]> write = (type, compression, name) =>
            {
                Settings("IMSDBFree", "NONE", type, compression, "");
                Assert.NotEqual(0, database.WriteCompleteImageRecord(0, 0, new MemoryStream(G4Tiff), "Check", "IMG1", "2002", "1", name));
                return File.ReadAllBytes(Directory.GetFiles(folder, name + ".*").Single());
            };

            byte[] good = write("JPEG", "90", "good");
            byte[] bad = write("JPEG", "5", "bad");
            Assert.Equal(0xFF, good[0]);
            Assert.Equal(0xD8, good[1]);
            Assert.True(bad.Length < good.Length);
            Assert.Equal("PNG", Encoding.ASCII.GetString(write("PNG", "70", "png"), 1, 3));
            Assert.Equal(1, TiffCompression(write("TIFF", "70", "tiff")));
            Assert.Equal(4, TiffCompression(write("G4TIFF", "70", "g4")));

            Settings("IMSDBFree", "NONE", "MPG4TIFF", "70", "");
            database.WriteCompleteImageRecord(0, 0, new MemoryStream(G4Tiff), "Check", "IMG1", "2002", "1", "p1");
            database.WriteCompleteImageRecord(0, 0, new MemoryStream(G4Tiff), "Check", "IMG1", "2002", "1", "p2");
            database.BatchComplete();
            using (Image pages = Image.FromFile(Path.Combine(output, "IMG1", "2002.tif")))
                Assert.Equal(2, pages.GetFrameCount(FrameDimension.Page));
        }

        // compression tag (259) of the first directory of a little-endian TIFF
        static int TiffCompression(byte[] tiff)
        {
            int ifd = BitConverter.ToInt32(tiff, 4);
            int entries = BitConverter.ToUInt16(tiff, ifd);
            for (int i = 0; i < entries; i++)
            {
                int entry = ifd + 2 + 12 * i;
                if (BitConverter.ToUInt16(tiff, entry) == 259)
                    return BitConverter.ToUInt16(tiff, entry + 8);
            }
            return -1;
        }

        [Fact]
        public void TitoBatchFolderIsImportedAndItsFilesRemoved()
        {
            OutputRoot();
            string deviceDir = Path.Combine(receiver, "TITO1");
            Directory.CreateDirectory(Path.Combine(deviceDir, "images"));
            File.WriteAllText(Path.Combine(deviceDir, "TITO1.xml"), "<root><Device><DeviceID>TITO1</DeviceID><DeviceType>TITO</DeviceType><SignOnDate>12/18/2026 09:00:00</SignOnDate></Device></root>");
            for (int n = 1; n <= 2; n++)
            {
                using (Bitmap ticket = new Bitmap(300, 120))
                using (Graphics g = Graphics.FromImage(ticket))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 10, 10, 100 * n, 40);
                    ticket.Save(Path.Combine(deviceDir, "images", "T" + n + ".jpg"), ImageFormat.Jpeg);
                }
            }
            string batchFile = Path.Combine(deviceDir, "WS01_20261218.xml");
            File.WriteAllText(batchFile, "<TITOBatch><Batch><BatchStartTime>2026-12-18T09:05:00</BatchStartTime><BatchEndTime>2026-12-18T09:06:00</BatchEndTime>" +
                "<BatchNumber>1766048700000</BatchNumber><BatchSubBatchCount>2</BatchSubBatchCount></Batch><SubBatch><SubBatchStartTime>2026-12-18T09:05:00</SubBatchStartTime>" +
                "<SubBatchEndTime>2026-12-18T09:05:30</SubBatchEndTime><SubBatchNumber>1</SubBatchNumber><TicketCount>2</TicketCount></SubBatch>" +
                "<SubBatch><SubBatchStartTime>2026-12-18T09:05:30</SubBatchStartTime><SubBatchEndTime>2026-12-18T09:06:00</SubBatchEndTime><SubBatchNumber>2</SubBatchNumber><TicketCount>1</TicketCount></SubBatch>" +
                "<Ticket><TicketSequenceNumber>1</TicketSequenceNumber><TicketNumber>001234567890123456</TicketNumber><TicketFrontImage>\\images\\T1.jpg</TicketFrontImage></Ticket>" +
                "<Ticket><TicketSequenceNumber>2</TicketSequenceNumber><TicketNumber>009876543210987654</TicketNumber><TicketFrontImage>\\images\\T2.jpg</TicketFrontImage></Ticket>" +
                "<Ticket><TicketSequenceNumber>3</TicketSequenceNumber><TicketNumber>005555555555555555</TicketNumber><TicketFrontImage>\\images\\T3.jpg</TicketFrontImage></Ticket></TITOBatch>");

            DeviceDataAdapter adapter = new DeviceArbitrator().GetDeviceClass(Path.Combine(deviceDir, "TITO1.xml"));
            Assert.Equal("TITO", adapter.GetDeviceType());
            adapter.LoadFile(Path.Combine(deviceDir, "TITO1.xml"));
            Assert.True(adapter.LoadFile(batchFile));
            Complete(adapter);

            string[] written = WaitForOutput(output, "*.xml", 1);
            XElement[] tickets = XDocument.Load(written.Single()).Root.Descendants("Ticket").ToArray();
            Assert.Equal(new[] { "001234567890123456", "009876543210987654", "005555555555555555" }, tickets.Select(t => Text(t, "Barcode")));
            // the ticket without an image gets a drawn one
            Assert.All(tickets, t => Assert.True(File.Exists(Text(t, "FrontImagePath"))));
            Assert.False(File.Exists(batchFile));
            Assert.False(Directory.Exists(Path.Combine(deviceDir, "images")));
        }

        [Fact]
        public void LcssimFilesAreImportedAsNotes()
        {
            OutputRoot();
            DeviceDataAdapter receiving = Receive("CONTROL,DEVINIT,LCS1,LCSSIM,127.0.0.1,127.0.0.1");
            string now = "12/18/2026 10:00:00";
            receiving.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,STARTBATCH,LCS1," + now + ",B7"));
            receiving.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,STARTSUB,LCS1," + now + ",B7,S1"));
            for (int n = 1; n <= 2; n++)
            {
                MemoryStream packet = new MemoryStream();
                BinaryWriter w = new BinaryWriter(packet);
                w.Write(1);
                w.Write(16 + 28 + G4Tiff.Length);
                w.Write(0);
                w.Write(G4Tiff.Length);
                w.Write(100u);
                w.Write(240u);
                w.Write(n == 1 ? 50 : 0);
                w.Write(Encoding.ASCII.GetBytes(("LB0000000" + n).PadRight(16, '\0')));
                w.Write(G4Tiff);
                receiving.ProcessMessage(packet.ToArray());
                Thread.Sleep(15);
            }
            receiving.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,ENDSUB,LCS1," + now + ",B7,S1,2"));
            receiving.ProcessMessage(Encoding.UTF8.GetBytes("CONTROL,ENDBATCH,LCS1," + now + ",B7,1"));

            DeviceDataAdapter adapter = Import("LCS1", false);
            Assert.True(adapter.LoadFile(Path.Combine(receiver, "LCS1", "B7", "B7.xml")));
            Complete(adapter);

            XElement[] notes = XDocument.Load(WaitForOutput(output, "*.xml", 1).Single()).Root.Descendants("Note").ToArray();
            Assert.Equal(new[] { "LB00000001", "LB00000002" }, notes.Select(n => Text(n, "SerialNumber")));
            // a denomination of 0 is taken as 10
            Assert.Equal(new[] { "50", "10" }, notes.Select(n => Text(n, "Denomination")));
            Assert.All(notes, n => Assert.StartsWith(Path.Combine(output, "LCS1", "B7", "S1"), Text(n, "FrontImagePath")));
        }

        [Fact]
        public void WebServiceBackEndStoresTheImport()
        {
            string store = Path.Combine(root, "service");
            VELLENODataServiceStub.DataServiceHost service = new VELLENODataServiceStub.DataServiceHost("http://127.0.0.1:" + ServicePort + "/", store);
            service.Start();
            try
            {
                Settings("VELLENOWebDB", "NONE", "JPEG", "70", "http://127.0.0.1:" + ServicePort + "/VELLENODataService.asmx");
                WriteElroliaBatch("WEB1", 1, 5, true);
                Import("WEB1", true);
            }
            finally
            {
                service.Stop();
            }

            DataSet stored = service.Store.Data;
            Assert.Equal("ELROLIA", stored.Tables["Device"].Rows[0]["DeviceType"]);
            Assert.Equal("1001", stored.Tables["Batch"].Rows[0]["BatchNumber"]);
            Assert.Equal(10, stored.Tables["Images"].Rows.Count);
            DataRow[] notes = stored.Tables["Notes"].Select("", "DocumentNumber");
            Assert.Equal(new object[] { "AB12345679C", "CD87654321E" }, notes.Select(n => n["SerialNumber"]));
            Assert.Equal(new object[] { "1", "0" }, notes.Select(n => n["Valid"]));
            Assert.Equal("1", stored.Tables["Checks"].Rows[0]["Valid"]);
            Assert.Equal("123456789012345678", stored.Tables["Tickets"].Rows[0]["TicketNumber"]);
            Assert.Equal("5", stored.Tables["UnknownDocs"].Rows.Cast<DataRow>().Single()["DocumentNumber"]);
            string image = (string)stored.Tables["Images"].Rows[0]["ImageFilePath"];
            Assert.Equal(G4Tiff, File.ReadAllBytes(image));
        }

        [Fact]
        public void SqlServerAndDb2AreJoinedThroughTheArbitrator()
        {
            Settings("IMSMSSQL", "NONE", "JPEG", "70", "Server=127.0.0.1,33041;Database=CADOCDB2;uid=SNDB;pwd=none;Connect Timeout=2");
            VELLENODatabase sql = DatabaseArbitrator.GetDatabaseConnection();
            Assert.IsType<IMSMSSQL>(sql);
            Assert.False(sql.Connected);

            Settings("IMSODBCDB2", "NONE", "JPEG", "70", "Driver={IBM DB2 ODBC DRIVER};Hostname=127.0.0.1;Port=33042;Database=CADOCDB2");
            VELLENODatabase db2 = DatabaseArbitrator.GetDatabaseConnection();
            Assert.IsType<IMSODBCDB2>(db2);
            Assert.False(db2.Connected);

            // the asynchronous connection string is one Mono's SqlClient takes: it fails on the missing server only
            Assert.Throws<System.Data.SqlClient.SqlException>(() => new VELLENOCommon.MSSQLDatabase(true, "Server=127.0.0.1,33041;Database=CADOCDB2;uid=SNDB;pwd=none;Connect Timeout=2"));
        }

        [Fact]
        public void AnUnfinishedBatchIsTakenUpAgainAfterARestart()
        {
            OutputRoot();
            WriteElroliaBatch("DEV3", 1, 5, true);
            // the packets of documents 1 and 2 come before a restart of the inserter, the rest after it
            string[] packets = Files(Path.Combine(receiver, "DEV3"), "*.dat");
            DateTime restart = File.GetLastWriteTimeUtc(packets[6]);
            Import("DEV3", false, f => f.EndsWith(".dat") && File.GetLastWriteTimeUtc(f) < restart);
            Assert.Single(Directory.GetFiles(Path.Combine(root, "interim", "DEV3"), "Batch*.xml"));

            Import("DEV3", true, f => File.GetLastWriteTimeUtc(f) >= restart);

            XElement batch = XDocument.Load(WaitForOutput(output, "*.xml", 1).Single()).Root;
            Assert.Single(batch.Elements("SubBatch"));
            Assert.Equal(new[] { "1", "2", "3", "5" }, batch.Descendants("SequenceNumber").Select(e => e.Value).OrderBy(v => v));
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "interim", "DEV3")));
        }
    }
}
