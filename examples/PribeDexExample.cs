using System;
using System.IO;
using PribeDex;

namespace Examples
{
    /// <summary>
    /// tiff RAW.tif STRIPS.tif OUTDIR: compress packs the uncompressed 1-bpp RAW.tif as G4; depress and rotate
    /// take that G4 result; make-single-strip joins the G4 strips of STRIPS.tif (a scanner image). Results go to OUTDIR. vdocs OUTDIR: every virtual document, front and back, written to OUTDIR.
    /// </summary>
    static class PribeDexExample
    {
        public static int Run(string[] args)
        {
            string dir = args[2];
            Directory.CreateDirectory(dir);
            byte[] compressed = TiffCompress.compress(File.ReadAllBytes(args[0]));
            Write(dir, "compressed.tif", compressed);
            Write(dir, "depressed.tif", TiffCompress.depress(compressed));
            Write(dir, "rotated.tif", TiffCompress.rotate(compressed));
            Write(dir, "singlestrip.tif", TiffCompress.MakeSingleStrip(File.ReadAllBytes(args[1])));
            return 0;
        }

        public static int RunVirtualDocs(string[] args)
        {
            string dir = args[0];
            Directory.CreateDirectory(dir);
            DocumentDataBlock account = new DocumentDataBlock
            {
                Name = "Corner Grocery LLC", AddLine1 = "12 Main Street", AddLine2 = "Springfield",
                AccountNumber = "0123567<", RoutingNumber = "123456780", AuxOnUs = "4711"
            };
            DocumentDataBlock adjustment = account;
            adjustment.Payee = "Debit for Batch to: 4711";
            adjustment.ReasonLineOne = "Encoding error";
            adjustment.ReasonLineTwo = "Declared 100.00, counted 90.00";
            DocumentDataBlock suspense = account;
            suspense.completeMicr = "<4711< :123456780: 999<";
            suspense.orgDocument = args.Length > 1 ? File.ReadAllBytes(args[1]) : null;
            DocumentDataBlock check = new DocumentDataBlock { Name = "Jane Doe", Payee = "Corner Grocery LLC", completeMicr = "<0105< :011000015: 55501234<" };

            Show(dir, "depositslip", VirtualDocGen.MakeStdDepositSlip(3, 1212.55m, account, true));
            Show(dir, "cashin", VirtualDocGen.MakeStdCashInTicket(300m, account, true));
            Show(dir, "suspense", VirtualDocGen.MakeStdSuspenseTicket(37.45m, suspense, true));
            Show(dir, "debitdcn", VirtualDocGen.MakeSyviriaDebitDCN(10m, adjustment, true));
            Show(dir, "creditdcn", VirtualDocGen.MakeSyviriaCreditDCN(-10m, adjustment, true));
            Show(dir, "ticket", VirtualDocGen.MakeStdTicket("000123456789", true));
            Show(dir, "check", VirtualDocGen.MakeStdCheck(88.20m, check));
            Show(dir, "note", VirtualDocGen.MakeStdNote(20, "MF12345678A", "USD"));
            return 0;
        }

        static void Show(string dir, string name, VirtualDocument doc)
        {
            Write(dir, name + ".tif", doc.frontImage);
            Write(dir, name + "b.tif", doc.backImage);
            Console.WriteLine(name + ": amount " + doc.Amount + ", MICR " + doc.MICR);
        }

        static void Write(string dir, string name, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(dir, name), data);
            Console.WriteLine(Path.Combine(dir, name) + ": " + data.Length + " bytes");
        }
    }
}
