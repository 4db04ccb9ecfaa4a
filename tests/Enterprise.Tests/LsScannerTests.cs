using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using BitMiracle.LibTiff.Classic;
using CAInterfaces;
using CARanger;
using DepositProcessing;
using DepositProcessing.Devices;
using VelroTo;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Issue 6 job 1: LsScanner (010) over LsFamily (022) and the LS vendor stand-in, whose feeder is
    /// the folder named by LSFAMILY_FEEDER.
    /// </summary>
    public class LsScannerTests
    {
        class Numbers : ISequenceNumberProvider
        {
            public int CurrentSequenceNumber { get; private set; } = 1;
            public void IncrementSequenceNumber() { CurrentSequenceNumber++; }
            public void NewBatch() { }
        }

        static void AddDocument(string hopper, string name, string codeline, bool readable)
        {
            using (Bitmap front = new Bitmap(1200, 560))
            using (Graphics g = Graphics.FromImage(front))
            using (Font font = new Font(FontFamily.GenericSansSerif, 30f, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                g.DrawString("CHECK " + name, font, Brushes.Black, 60, 60);
                front.Save(Path.Combine(hopper, name + "_front.png"), ImageFormat.Png);
            }
            if (!readable) File.WriteAllText(Path.Combine(hopper, name + "_front.png"), "torn");
            File.WriteAllText(Path.Combine(hopper, name + ".micr"), codeline);
        }

        /// <summary>Connects, scans the hopper once, disconnects; returns the documents and errors raised.</summary>
        static void Scan(string hopper, string endorsement, List<ScannerDocument> documents, List<RangerException> errors)
        {
            string before = Environment.GetEnvironmentVariable("LSFAMILY_FEEDER");
            Environment.SetEnvironmentVariable("LSFAMILY_FEEDER", hopper);
            // Mono runs one Dispatcher.Run per process, so each test's dispatcher thread pushes its own frame.
            Dispatcher dispatcher = null;
            var frame = new DispatcherFrame();
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() => { dispatcher = Dispatcher.CurrentDispatcher; ready.Set(); Dispatcher.PushFrame(frame); }) { IsBackground = true };
            ui.Start();
            ready.Wait();
            var scanner = new LsScanner(dispatcher, new Numbers(), new EndorsementTransformer(new RegistrySettings()));
            try
            {
                scanner.IncomingDocument += d => { lock (documents) documents.Add(d); };
                scanner.ExceptionEvent += e => { lock (errors) errors.Add(e); };
                scanner.PhysicalEndorsementEnabled = endorsement != null;
                scanner.PhysicalEndorsement = endorsement;
                scanner.Connect();
                for (int i = 0; i < 40 && scanner.Status.State != ConnectionState.Connected; i++) Thread.Sleep(100);
                Assert.Equal(ConnectionState.Connected, scanner.Status.State);
                int expected = Directory.GetFiles(hopper, "*.micr").Length;
                scanner.StartCounting();
                for (int i = 0; i < 200 && documents.Count < expected && errors.Count == 0; i++) Thread.Sleep(100);
                Thread.Sleep(1000);
            }
            finally
            {
                scanner.Disconnect();
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false));
                Environment.SetEnvironmentVariable("LSFAMILY_FEEDER", before);
            }
        }

        static int BlackPixels(byte[] tiff, out Compression compression, out int strips)
        {
            using (Tiff image = Tiff.ClientOpen("scan", "r", new MemoryStream(tiff), new TiffStream()))
            {
                compression = (Compression)image.GetField(TiffTag.COMPRESSION)[0].ToInt();
                strips = image.NumberOfStrips();
                byte[] bits = new byte[image.StripSize()];
                int length = image.ReadEncodedStrip(0, bits, 0, bits.Length);
                // MINISWHITE: a set bit is black
                return bits.Take(length).Sum(b => Enumerable.Range(0, 8).Count(i => (b >> i & 1) == 1));
            }
        }

        [Fact]
        public void ScansEndorsesAndRaisesEachDocumentWithMicrAndG4Images()
        {
            string hopper = Path.Combine(Path.GetTempPath(), "ls-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(hopper);
            AddDocument(hopper, "001", "<0001< :123456781: 10001;", true);
            AddDocument(hopper, "002", "<0002< :12345678!: 10002;", true);
            var documents = new List<ScannerDocument>();
            var errors = new List<RangerException>();

            Scan(hopper, "FOR DEPOSIT ONLY %s", documents, errors);

            Assert.Empty(errors);
            Assert.Equal(new[] { "<0001< :123456781: 10001$", "<0002< :12345678?: 10002$" }, documents.Select(d => d.Micr));
            Assert.Equal(new uint[] { 1, 2 }, documents.Select(d => d.SequenceNumber));
            foreach (ScannerDocument document in documents)
            {
                Compression compression;
                int strips;
                Assert.True(BlackPixels(document.FrontImage, out compression, out strips) > 0);
                Assert.Equal(Compression.CCITTFAX4, compression);
                Assert.Equal(1, strips);
                // the rear was blank: what is black on it is the printed endorsement
                Assert.True(BlackPixels(document.BackImage, out compression, out strips) > 0);
            }
            Directory.Delete(hopper, true);
        }

        [Fact]
        public void DocumentTheScannerCannotImageRaisesRangerException()
        {
            string hopper = Path.Combine(Path.GetTempPath(), "ls-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(hopper);
            AddDocument(hopper, "001", "<0001< :123456781: 10001;", true);
            AddDocument(hopper, "002", "<0002< :123456782: 10002;", false);
            var documents = new List<ScannerDocument>();
            var errors = new List<RangerException>();

            Scan(hopper, null, documents, errors);

            Assert.Single(documents);
            RangerException error = Assert.Single(errors);
            Assert.Equal("HARDWARE ERROR", error.ErrorType);
            Assert.Equal("Scanner", error.Device);
            Directory.Delete(hopper, true);
        }
    }
}
