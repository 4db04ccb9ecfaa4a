using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The batch models keep their folders beside the entry assembly, so each job runs the batch and endorse examples
    /// from a copy of Examples.exe in a fresh folder (ExampleProcess).
    /// </summary>
    public class DBMDataModelsJobsTests
    {
        static readonly string Checks = ExampleProcess.TreeFile(Path.Combine("examples", "data", "checks"));

        [Fact]
        public void BatchDepositDayAndLabelsAreSavedAndLoadedBack()
        {
            using (ExampleProcess example = new ExampleProcess())
            {
                string output = example.Run("batch " + Path.Combine(Checks, "checks.txt") + " 21");

                Assert.Contains("batch 21 in " + Path.Combine(example.Folder, "Batches", "Batch_21") + ": profile 'Default ANSI ICL', 2 bundles, 3 checks, "
                    + "deposit slip <4711< :011000015: 123456789< (True), counted 1212.55, declared 1212.55, balanced 1", output);
                Assert.Contains("check 4 at 3: <000103< :121000358: 98765< 1050.10, images 4.tif and 4b.tif (2972 bytes)", output);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Checks, "depositslip.tif")), File.ReadAllBytes(Path.Combine(example.Folder, "Batches", "Batch_21", "1.tif")));
                Assert.Equal(File.ReadAllBytes(Path.Combine(Checks, "check3b.tif")), File.ReadAllBytes(Path.Combine(example.Folder, "Batches", "Batch_21", "4b.tif")));
                Assert.Contains("deposit 1021: file 1021.x937, amount 1212.55, 3 items, batches 21, status NotUploaded, 3 checks; report "
                    + Path.Combine(example.Folder, "Reports", "1021.deposit") + " with 3 checks", output);
                Assert.True(File.Exists(Path.Combine(example.Folder, "Deposits", "Deposit_1021", "4.tif")));
                Assert.Matches(@"day .*\.day: 1 batches, 3 items, counted 1212.55, Open", output);
                Assert.Contains("labels end of sub-batch: A(Manual)='', B(Batch)='Route 9', C(Day)='Morning', D(Profile)='Default ANSI ICL'", output);
                Assert.Contains("labels saved and loaded: A(Manual)='', B(Batch)='Route 9', C(Day)='Morning', D(Profile)='Default ANSI ICL'", output);
                Assert.Contains("labels end of batch: A(Manual)='', B(Batch)='', C(Day)='Morning'", output);
                Assert.Contains("labels end of day: A(Manual)='', B(Batch)='', C(Day)='', D(Profile)=''; prompt needed True", output);

                // day reports of one later day: the afternoon one is the most recent
                string reports = Path.Combine(example.Folder, "Reports");
                string saved = Directory.GetFiles(reports, "*.day").Single();
                File.Copy(saved, Path.Combine(reports, "01-05-2099-10-00-00.day"));
                File.Copy(saved, Path.Combine(reports, "01-05-2099-15-00-00.day"));
                output = example.Run("batch " + Path.Combine(Checks, "checks.txt") + " 23");
                Assert.Contains("day " + Path.Combine(reports, "01-05-2099-15-00-00.day") + ":", output);
            }
        }

        [Fact]
        public void LoadedChecksAreEndorsedAndTheWicCheckIsStamped()
        {
            using (ExampleProcess example = new ExampleProcess())
            {
                string bin = Path.GetDirectoryName(typeof(DBMDataModelsJobsTests).Assembly.Location);
                File.Copy(Path.Combine(bin, "WICInfo.xml"), Path.Combine(example.Folder, "WICInfo.xml"));
                example.Run("batch " + Path.Combine(Checks, "checks.txt") + " 22");
                string output = example.Run("endorse 22 " + Path.Combine(example.Folder, "endorsed"));

                Assert.Matches(@"check 2 \(<000101< :021000021: 1234567890<\): front stamped \d+ bytes, back endorsed \d+ bytes", output);
                Assert.Contains("check 3 (<000102< :011000015: 55501234<): front not stamped", output);
                Assert.Contains("2.tif 2b.tif 3.tif 3b.tif 4.tif 4b.tif", output);
                // The blank back gets ink; the stamped front gets more than the scan had.
                Assert.Equal(0, Ink(File.ReadAllBytes(Path.Combine(Checks, "check1b.tif"))));
                Assert.True(Ink(File.ReadAllBytes(Path.Combine(example.Folder, "endorsed", "2b.tif"))) > 200);
                Assert.True(Ink(File.ReadAllBytes(Path.Combine(example.Folder, "endorsed", "2.tif"))) > Ink(File.ReadAllBytes(Path.Combine(Checks, "check1.tif"))) + 1000);
                Assert.Equal(Ink(File.ReadAllBytes(Path.Combine(Checks, "check2.tif"))), Ink(File.ReadAllBytes(Path.Combine(example.Folder, "endorsed", "3.tif"))));
            }
        }

        [Fact]
        public void SavedTotalsKeepTheirDeclaredPartsAndInsertedChecksRenumberTheRest()
        {
            var totals = new DBMDataModels.TotalsModel { DeclaredCashTotal = 80, DeclaredCheckTotal = 20 };
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(DBMDataModels.TotalsModel));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, totals);
            stream.Position = 0;
            var loaded = (DBMDataModels.TotalsModel)serializer.ReadObject(stream);
            Assert.Equal(80, loaded.DeclaredCashTotal);
            Assert.Equal(20, loaded.DeclaredCheckTotal);

            var checks = new DBMDataModels.CheckCollection { new DBMDataModels.CheckInfoModel(), new DBMDataModels.CheckInfoModel() };
            checks.Insert(0, new DBMDataModels.CheckInfoModel());
            Assert.Equal(new[] { 1, 2, 3 }, checks.Select(c => c.Position));

            // the currency is told by the set of counted denominations, whatever order they came in
            totals.addCashTotals(1, 1, new System.Collections.Generic.Dictionary<decimal, int> { { 20, 2 }, { 5, 1 }, { 50, 1 }, { 10, 3 } });
            Assert.Equal("GBP", totals.CurrencyType);
        }

        /// <summary>Black pixels of a G4 (MINISWHITE) TIFF.</summary>
        static int Ink(byte[] tif)
        {
            using (Tiff tiff = Tiff.ClientOpen("t", "r", new MemoryStream(tif), new TiffStream()))
            {
                Assert.Equal((int)Compression.CCITTFAX4, tiff.GetField(TiffTag.COMPRESSION)[0].ToInt());
                byte[] bits = new byte[tiff.NumberOfStrips() * tiff.StripSize()];
                for (int strip = 0, offset = 0; strip < tiff.NumberOfStrips(); strip++)
                    offset += tiff.ReadEncodedStrip(strip, bits, offset, bits.Length - offset);
                return bits.Sum(b => Enumerable.Range(0, 8).Count(i => (b >> i & 1) == 1));
            }
        }
    }
}
