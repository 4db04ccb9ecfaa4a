using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICLBuilder;
using Xunit;

namespace Enterprise.Tests
{
    public class ICLBuilderTests
    {
        static readonly string Ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ICLConfig", "ICL.ini");

        [Fact]
        public void GenericFactoryWritesRecordsAndTotals()
        {
            ICLFactory factory = new ICLFactory(Ini);
            byte[] front = { 0x49, 0x49, 0x2A, 0x00, 1, 2, 3 }, back = { 0x49, 0x49, 0x2A, 0x00, 4 };
            factory.addCheck("<1234< 4:011000015:123456789<1001", front, back, 125.50m, "IMG1", "1");
            factory.addCheck(":011000015:987654321<1002", front, back, 42m, "IMG2", "2");
            factory.endBundle();
            factory.endCashLetter();
            var output = new MemoryStream();
            factory.writeICLFile(output);

            List<string> records = Records(output.ToArray());
            Assert.Equal(new[] { "01", "10", "20", "25", "50", "52", "50", "52", "25", "50", "52", "50", "52", "70", "90", "99" },
                records.ConvertAll(r => r.Substring(0, 2)));
            Assert.StartsWith("700002000000016750", records[13]);
            Assert.StartsWith("99000001000000160000000200000000000167", records[15]);
        }

        [Fact]
        public void AFileReadBackKeepsItsDepositSlipAndCheckAddenda()
        {
            ICLFactory factory = new ICLFactoryUSB(Path.Combine(Path.GetDirectoryName(Ini), "USBICL.ini"));
            byte[] front = { 0x49, 0x49, 0x2A, 0x00, 1, 2, 3 }, back = { 0x49, 0x49, 0x2A, 0x00, 4 };
            // no image reference keys: a 52 record's variable-length fields are read with the length they were built with
            factory.AddDepositSlip("<1234< :011000015:555666777<", front, back, 0m, "", "1");
            factory.addCheck("<1234< 4:011000015:123456789<1001", front, back, 125.50m, "", "2");
            var written = new MemoryStream();
            factory.writeICLFile(written);

            Assert.Equal(new[] { "01", "10", "20", "61", "50", "52", "50", "52", "25", "26", "28", "50", "52", "50", "52", "70", "90", "99" },
                Records(written.ToArray()).ConvertAll(r => r.Substring(0, 2)));

            var reader = new FileReader(Ini);
            reader.readICLFile(new MemoryStream(written.ToArray()));
            Bundle bundle = reader.File.CashLetters.Single().Bundles.Single();
            Assert.Equal("555666777/", ((DepositItem)bundle.Items[0]).DepositDetails.CreditOnUs.Trim());
            Assert.Equal("12550", ((CheckItem)bundle.Items[1]).CheckHeader.ItemAmount.TrimStart('0'));
            Assert.Equal("2", reader.File.Control.TotalItemCount.TrimStart('0'));
        }

        /// <summary>The factory keeps the file it read to itself.</summary>
        class FileReader : ICLFactory
        {
            public FileReader(string ini) : base(ini) { }
            public ICLFile File { get { return activeICLFile; } }
        }

        [Fact]
        public void BankRecordsAreReachedThroughTheBaseRecordTheirFieldsReplace()
        {
            CreditRecord credit = new CreditRecordFCW();
            credit.RoutingNumber = "011000015";
            Assert.Equal("011000015", ((CreditRecordFCW)credit).RoutingNumber);
            CheckDetail check = new CheckDetailWF();
            check.ExternalProcessingCode = "5";
            check.MICRValidIndicator = "1";
            Assert.Equal("5", check.ExternalProcessingCode);
            Assert.Equal("1", check.MICRValidIndicator);
        }

        [Fact]
        public void ValidateMicrRefusesLineWithoutRoutingNumber()
        {
            ICLFactory factory = new ICLFactory(Ini);
            Assert.True(factory.validateMicr("<1234< 4:011000015:123456789<1001").validMicr);
            ICLValidation bad = factory.validateMicr("no transit here");
            Assert.False(bad.validMicr);
            Assert.Equal("Improperly formatted MICR line.", bad.reason);
        }

        [Fact]
        public void IniReadsTrimmedCaseInsensitiveUnquotedAndWritesBack()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[item]\ndocumentationtypeindicator = G \nQuoted=\" \"\n[Other]\nKey=x\n");
            var ini = new Ini.IniFile(path);
            Assert.Equal("G", ini.IniReadValue("Item", "DocumentationTypeIndicator "));
            Assert.Equal(" ", ini.IniReadValue("Item", "Quoted"));
            Assert.Equal("", ini.IniReadValue("Item", "Key"));
            ini.IniWriteValue("Item", "Quoted", "new");
            ini.IniWriteValue("New", "Key", "y");
            Assert.Equal("new", ini.IniReadValue("Item", "Quoted"));
            Assert.Equal("y", ini.IniReadValue("New", "Key"));
            Assert.Equal("x", ini.IniReadValue("Other", "Key"));
            File.Delete(path);
        }

        static List<string> Records(byte[] data)
        {
            var records = new List<string>();
            Encoding ebcdic = Encoding.GetEncoding("IBM500");
            for (int at = 0; at + 4 <= data.Length;)
            {
                int length = (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
                records.Add(ebcdic.GetString(data, at + 4, Math.Min(length, 80)));
                at += 4 + length;
            }
            return records;
        }
    }
}
