using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using PribeDex;
using Xunit;

namespace Enterprise.Tests
{
    public class PribeDexTests
    {
        static string Checks(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "examples", "data", "checks", name);
        }

        /// <summary>Compression, strip count, size and the black pixels of a 1-bpp TIFF, row by row.</summary>
        static (int compression, int strips, int width, int height, bool[] black) Read(byte[] tif)
        {
            using (Tiff tiff = Tiff.ClientOpen("t", "r", new MemoryStream(tif), new TiffStream()))
            {
                int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                bool whiteIsZero = tiff.GetField(TiffTag.PHOTOMETRIC)[0].ToInt() == (int)Photometric.MINISWHITE;
                byte[] bits = new byte[tiff.NumberOfStrips() * tiff.StripSize()];
                for (int strip = 0, offset = 0; strip < tiff.NumberOfStrips(); strip++)
                    offset += tiff.ReadEncodedStrip(strip, bits, offset, bits.Length - offset);
                int stride = (width + 7) / 8;
                bool[] black = new bool[width * height];
                for (int i = 0; i < black.Length; i++)
                    black[i] = ((bits[(i / width) * stride + (i % width) / 8] >> (7 - i % 8)) & 1) == (whiteIsZero ? 1 : 0);
                return (tiff.GetField(TiffTag.COMPRESSION)[0].ToInt(), tiff.NumberOfStrips(), width, height, black);
            }
        }

        [Fact]
        public void CompressDepressRotateAndSingleStripKeepTheCheckPicture()
        {
            var original = Read(File.ReadAllBytes(Checks("check1-raw.tif")));
            Assert.Contains(true, original.black);

            byte[] g4 = TiffCompress.compress(File.ReadAllBytes(Checks("check1-raw.tif")));
            var compressed = Read(g4);
            Assert.Equal((int)Compression.CCITTFAX4, compressed.compression);
            Assert.Equal(1, compressed.strips);
            Assert.Equal(original.black, compressed.black);

            var depressed = Read(TiffCompress.depress(g4));
            Assert.Equal((int)Compression.PACKBITS, depressed.compression);
            Assert.Equal(original.black, depressed.black);

            var rotated = Read(TiffCompress.rotate(g4));
            Assert.Equal(Enumerable.Reverse(original.black), rotated.black);

            byte[] scanned = File.ReadAllBytes(Checks("check2.tif"));
            Assert.True(Read(scanned).strips > 1);
            var single = Read(TiffCompress.MakeSingleStrip(scanned));
            Assert.Equal(1, single.strips);
            Assert.Equal(Read(scanned).black, single.black);

            // fax 4 takes one bit per sample: an 8-bit grayscale image in two strips keeps its grey levels
            byte[] grey = Enumerable.Range(0, 64 * 20).Select(i => (byte)(i * 7)).ToArray();
            MemoryStream greyFile = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("g", "w", greyFile, new TiffStream()))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, 64);
                tiff.SetField(TiffTag.IMAGELENGTH, 20);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                tiff.SetField(TiffTag.ROWSPERSTRIP, 10);
                tiff.WriteEncodedStrip(0, grey, 640);
                tiff.WriteEncodedStrip(1, grey.Skip(640).ToArray(), 640);
            }
            using (Tiff tiff = Tiff.ClientOpen("s", "r", new MemoryStream(TiffCompress.MakeSingleStrip(greyFile.ToArray())), new TiffStream()))
            {
                Assert.Equal(1, tiff.NumberOfStrips());
                Assert.Equal((int)Photometric.MINISBLACK, tiff.GetField(TiffTag.PHOTOMETRIC)[0].ToInt());
                byte[] back = new byte[grey.Length];
                Assert.Equal(grey.Length, tiff.ReadEncodedStrip(0, back, 0, back.Length));
                Assert.Equal(grey, back);
            }
        }

        [Fact]
        public void VirtualDocumentsAreG4ImagesWithTheirTextAndMicrLine()
        {
            DocumentDataBlock account = new DocumentDataBlock { Name = "Corner Grocery", AddLine1 = "12 Main St", AccountNumber = "0123567<", RoutingNumber = "123456780", AuxOnUs = "4711" };
            VirtualDocument[] docs =
            {
                VirtualDocGen.MakeStdDepositSlip(3, 1212.55m, account, true),
                VirtualDocGen.MakeStdCashInTicket(300m, account, true),
                VirtualDocGen.MakeStdSuspenseTicket(37.45m, account, true),
                VirtualDocGen.MakeSyviriaDebitDCN(10m, account, true),
                VirtualDocGen.MakeSyviriaCreditDCN(-10m, account, true),
                VirtualDocGen.MakeStdTicket("000123456789", true),
                VirtualDocGen.MakeStdCheck(88.20m, new DocumentDataBlock { Payee = "Corner Grocery", completeMicr = "<0105< :011000015: 55501234<" }),
                VirtualDocGen.MakeStdNote(20, "MF12345678A", "USD")
            };
            Assert.Equal("<4711< :123456780: 0123567<", docs[0].MICR);
            Assert.Equal(new[] { 1212.55m, 300m, 37.45m, 10m, 10m, 0m, 88.20m, 20m }, docs.Select(d => d.Amount));
            foreach (VirtualDocument doc in docs)
            {
                var front = Read(doc.frontImage);
                Assert.Equal((int)Compression.CCITTFAX4, front.compression);
                Assert.Equal((1700, 625), (front.width, front.height));
                Assert.Contains(true, front.black.Take(1700 * 120));
                Assert.DoesNotContain(true, Read(doc.backImage).black);
            }
            // The MICR line is drawn near the bottom edge only when it is asked for and known.
            Assert.Contains(true, Read(docs[0].frontImage).black.Skip(1700 * 540));
            Assert.DoesNotContain(true, Read(docs[7].frontImage).black.Skip(1700 * 540));
        }
    }
}
