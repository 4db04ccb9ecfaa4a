using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PribeDex
{
    /// <summary>
    /// Makes the images of documents that were never scanned (deposit slip, tickets, adjustment
    /// DCNs, check, note): 1700 x 625 pixels at 200 dpi, front and back as G4 TIFF, the front
    /// carrying the document's data as text and, when asked, its MICR line.
    /// </summary>
    public static class VirtualDocGen
    {
        private const int Width = 1700;
        private const int Height = 625;
        private const int Dpi = 200;

        public static VirtualDocument MakeStdDepositSlip(int itemCount, decimal amount, DocumentDataBlock data, bool drawMicr = true)
        {
            return Make("DEPOSIT TICKET", new[] { data.Name, data.AddLine1, data.AddLine2, "Account: " + data.AccountNumber,
                "Items: " + itemCount, "Total: " + FormatAmount(amount) }, amount, ComposeMicr(data), drawMicr, data.LogoFile, null);
        }

        public static VirtualDocument MakeStdCashInTicket(decimal amount, DocumentDataBlock data, bool drawMicr)
        {
            return Make("CASH IN TICKET", new[] { data.Name, data.AddLine1, data.AddLine2, data.AddLine3,
                "Amount: " + FormatAmount(amount) }, amount, ComposeMicr(data), drawMicr, data.LogoFile, null);
        }

        public static VirtualDocument MakeStdSuspenseTicket(decimal amount, DocumentDataBlock data, bool drawMicr)
        {
            return Make("SUSPENSE TICKET", new[] { data.Name, data.AddLine1, data.AddLine2, data.AddLine3,
                "Amount: " + FormatAmount(amount) }, amount, ComposeMicr(data), drawMicr, data.LogoFile, data.orgDocument);
        }

        public static VirtualDocument MakeSyviriaDebitDCN(decimal amount, DocumentDataBlock data, bool drawMicr)
        {
            return MakeDCN("DEBIT ADJUSTMENT", amount, data, drawMicr);
        }

        public static VirtualDocument MakeSyviriaCreditDCN(decimal amount, DocumentDataBlock data, bool drawMicr)
        {
            return MakeDCN("CREDIT ADJUSTMENT", amount, data, drawMicr);
        }

        private static VirtualDocument MakeDCN(string title, decimal amount, DocumentDataBlock data, bool drawMicr)
        {
            return Make(title, new[] { data.Name, data.AddLine1, data.AddLine2, data.AddLine3, data.Payee,
                data.ReasonLineOne, data.ReasonLineTwo, "Amount: " + FormatAmount(Math.Abs(amount)) },
                Math.Abs(amount), ComposeMicr(data), drawMicr, data.LogoFile, null);
        }

        public static VirtualDocument MakeStdTicket(string number, bool drawMicr)
        {
            return Make("TICKET", new[] { "Number: " + number }, 0, number, drawMicr, null, null);
        }

        public static VirtualDocument MakeStdCheck(decimal amount, DocumentDataBlock data)
        {
            return Make("CHECK", new[] { data.Name, "Pay to: " + data.Payee, "Amount: " + FormatAmount(amount) },
                amount, ComposeMicr(data), true, data.LogoFile, null);
        }

        public static VirtualDocument MakeStdNote(int value, string serial, string currency)
        {
            return Make("NOTE", new[] { value + " " + currency, "Serial: " + serial }, value, serial, false, null, null);
        }

        private static string FormatAmount(decimal amount)
        {
            return "$" + amount.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The complete MICR line when one is given, else "aux routing account" with the aux-on-us
        /// field between on-us symbols, as ICLmicr parses it.
        /// </summary>
        private static string ComposeMicr(DocumentDataBlock data)
        {
            if (!string.IsNullOrEmpty(data.completeMicr))
                return data.completeMicr;
            string aux = data.AuxOnUs ?? "";
            if (aux.Trim().Length > 0 && !aux.Contains("<"))
                aux = "<" + aux.Trim() + "< ";
            return aux + ":" + data.RoutingNumber + ": " + data.AccountNumber;
        }

        private static VirtualDocument Make(string title, string[] lines, decimal amount, string micr, bool drawMicr, string logoFile, byte[] orgDocument)
        {
            using (Bitmap front = NewPage())
            {
                using (Graphics g = Graphics.FromImage(front))
                using (Font titleFont = new Font("Arial", 44, FontStyle.Bold, GraphicsUnit.Pixel))
                using (Font font = new Font("Arial", 32, GraphicsUnit.Pixel))
                using (Font micrFont = new Font(FontFamily.GenericMonospace, 40, GraphicsUnit.Pixel))
                {
                    int left = 40;
                    if (!string.IsNullOrEmpty(logoFile) && File.Exists(logoFile))
                    {
                        using (Image logo = Image.FromFile(logoFile))
                        {
                            g.DrawImage(logo, 40, 40, 160, 160f * logo.Height / logo.Width);
                        }
                        left = 220;
                    }
                    g.DrawString(title, titleFont, Brushes.Black, left, 30);
                    float top = 30 + titleFont.GetHeight(g) + 10;
                    foreach (string line in lines.Where(l => !string.IsNullOrEmpty(l)))
                    {
                        g.DrawString(line, font, Brushes.Black, left, top);
                        top += font.GetHeight(g);
                    }
                    if (orgDocument != null && orgDocument.Length > 0)
                    {
                        using (Image original = Image.FromStream(new MemoryStream(orgDocument)))
                        {
                            g.DrawImage(original, 1000, 30, 660, 660f * original.Height / original.Width);
                        }
                    }
                    if (drawMicr && !string.IsNullOrEmpty(micr))
                        g.DrawString(micr, micrFont, Brushes.Black, 200, Height - 80);
                }
                return new VirtualDocument
                {
                    Amount = amount,
                    MICR = micr,
                    frontImage = TiffCompress.compress(Converter.ConvertBitmapToTiff(front)),
                    backImage = BlankBack()
                };
            }
        }

        private static Bitmap NewPage()
        {
            Bitmap page = new Bitmap(Width, Height);
            page.SetResolution(Dpi, Dpi);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
            }
            return page;
        }

        private static byte[] BlankBack()
        {
            using (Bitmap back = NewPage())
            {
                return TiffCompress.compress(Converter.ConvertBitmapToTiff(back));
            }
        }
    }
}
