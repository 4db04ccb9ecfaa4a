using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using CalroRio.Reports;
using iTextSharp.text.pdf;
using Xunit;

namespace Enterprise.Tests
{
    public class CalroRioReportsTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "calrorio-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DocumentViewReportListsNotesChecksAndTicketsWithLabelsImagesAndPageXofY()
        {
            string front = Jpeg("front.jpg"), back = Jpeg("back.jpg");
            DataTable rows = NewRows();
            for (int i = 0; i < 45; i++)
                AddRow(rows, new[] { "Note", "Check", "Ticket" }[i % 3], "S" + i, front, "", back);
            rows.Rows[0]["TextFieldA"] = "Anna";
            var labels = new DataTable();
            labels.Columns.Add("LabelATitle");
            labels.Columns.Add("LabelBTitle");
            labels.Rows.Add("Teller", "");
            string file = Path.Combine(dir, "view.pdf");

            new DocumentViewReport().GeneratePdf(rows.Rows, labels.Rows[0], ReportType.Batch, file);
            byte[] memory = new DocumentViewReport().GeneratePdf(rows.Rows, labels.Rows[0], ReportType.Batch);

            foreach (byte[] pdf in new[] { File.ReadAllBytes(file), memory })
            {
                int pages = new PdfReader(pdf).NumberOfPages;
                string text = Streams(pdf);
                Assert.True(pages > 1);
                Assert.Contains("(Teller: Anna)", text);
                Assert.Contains("(EUR Check)", text);
                Assert.Contains("(S44)", text);
                Assert.Contains("(Page " + pages + " of )", text);
                Assert.Contains("(" + pages + ")Tj", text);
                Assert.DoesNotContain("Exception", text);
                Assert.Equal(90, Count(pdf, "/Subtype/Image"));
            }
        }

        [Fact]
        public void DocumentViewReport2TakesImagesFromFilesAndFromLoopbackHttpWhenTheFileIsAbsent()
        {
            byte[] served = File.ReadAllBytes(Jpeg("served.jpg"));
            int requests = 0;
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:32011/");
            server.Start();
            server.BeginGetContext(Answer, null);
            void Answer(IAsyncResult result)
            {
                if (!server.IsListening) return;
                HttpListenerContext context = server.EndGetContext(result);
                System.Threading.Interlocked.Increment(ref requests);
                context.Response.OutputStream.Write(served, 0, served.Length);
                context.Response.Close();
                server.BeginGetContext(Answer, null);
            }
            try
            {
                DataTable rows = NewRows();
                AddRow(rows, "Note", "N1", Jpeg("note.jpg"), "", "");
                AddRow(rows, "Check", "C1", Path.Combine(dir, "absent.jpg"), "http://127.0.0.1:32011/check.jpg", "");
                string file = Path.Combine(dir, "view2.pdf");

                byte[] full = new DocumentViewReport2().GeneratePdf(rows.Rows, null, ReportType.SubBatch);
                int fullRequests = requests;
                new DocumentViewReport2(new PdfReportConfig { FrontImages = ImageMode.Thumbnails }).GeneratePdf(rows.Rows, null, ReportType.SubBatch, file);

                foreach (byte[] pdf in new[] { full, File.ReadAllBytes(file) })
                {
                    Assert.Equal(2, Count(pdf, "/Subtype/Image"));
                    Assert.Contains("(Batch: B1   Sub-batch: 1)", Streams(pdf));
                }
                Assert.True(fullRequests > 0 && requests > fullRequests);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void BatchComparisonReportPutsBothBatchesSideBySideWithTheDifference()
        {
            string image = Jpeg("note.jpg");
            var rows = new DataTable();
            foreach (string column in new[] { "BatchNumber1", "SerialNumber1", "ImageURL1", "SerialNumber2", "ImageURL2", "BatchNumber2", "Devience" })
                rows.Columns.Add(column);
            rows.Rows.Add("B1", "AB123", image, "AB123", image, "B2", "");
            rows.Rows.Add("B1", "CD456", image, "CD459", image, "B2", "Serial");

            byte[] pdf = new BatchComparisonReport().GeneratePdf(rows.Rows);

            string text = Streams(pdf);
            Assert.Contains("(Batch Comparison Results)", text);
            Assert.Contains("(CD459)", text);
            Assert.Contains("(Serial)", text);
            Assert.DoesNotContain("Exception", text);
            Assert.Equal(4, Count(pdf, "/Subtype/Image"));
        }

        [Fact]
        public void PdfReportWriterRaisesItsStateExceptions()
        {
            var writer = new PdfReportWriter();
            Assert.Throws<DocumentNotOpenedException>(() => writer.AddParagraph("x"));
            Assert.Throws<TableNotStartedException>(() => writer.AddTextCell("x"));
            Raises("ParagraphNotStartedException", () => writer.Write("x"));
            writer.Open();
            Assert.Throws<DocumentAlreadyOpenedException>(() => writer.Open());
            writer.StartParagraph(PdfReportWriter.StandardCourier);
            Raises("ParagraphAlreadyStartedException", () => writer.StartParagraph());
            Raises("ParagraphNotEndedException", () => writer.Close());
            writer.Write("one ");
            writer.WriteLine("two");
            writer.EndParagraph();
            writer.StartTable(2);
            Assert.Throws<TableAlreadyStartedException>(() => writer.StartTable(2));
            Assert.Throws<TableNotEndedException>(() => writer.Close());
            writer.AddTextCell("cell");
            writer.AddHeaderCell("head");
            writer.EndTable();
            writer.Close();

            string text = Streams(writer.GetRawData());
            Assert.Contains("(one two)", text);
            Assert.Contains("(head)", text);
            Assert.Contains("/Courier", Encoding.ASCII.GetString(writer.GetRawData()));
        }

        [Fact]
        public void RestartedTableTakesTheColumnsOfTheTableItEnds()
        {
            var writer = new PdfReportWriter();
            writer.Open();
            writer.StartTable(new float[] { 1, 3 });
            writer.AddTextCell("a");
            writer.AddTextCell("b");
            writer.EndTable();
            writer.StartTable(3);
            writer.AddTextCell("c");
            writer.AddTextCell("d");
            writer.AddTextCell("e");
            writer.RestartTable();
            Assert.Equal(3, writer.GetTable().NumberOfColumns);
        }

        /// <summary>The paragraph exceptions are internal to CalroRio.Reports, so they are told by name.</summary>
        static void Raises(string exception, Action action)
        {
            Assert.Equal(exception, Assert.ThrowsAny<Exception>(action).GetType().Name);
        }

        string Jpeg(string name)
        {
            string path = Path.Combine(dir, name);
            using (var bitmap = new Bitmap(200, 80))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.LightGreen);
                graphics.DrawString(name, SystemFonts.DefaultFont, Brushes.Black, 5, 5);
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        static DataTable NewRows()
        {
            var rows = new DataTable();
            foreach (string column in new[] { "Type", "BatchNumber", "SubBatchNumber", "DeviceID", "StartTime", "DocumentCount", "CurrencyCode",
                "Denomination", "Micr#", "SerialNumber", "TicketNumber", "DocData", "ImageFilePath", "ImageFileURL", "BackImageFilePath", "BackImageFileURL", "TextFieldA" })
                rows.Columns.Add(column).DefaultValue = "";
            return rows;
        }

        static void AddRow(DataTable rows, string type, string number, string front, string frontUrl, string back)
        {
            DataRow row = rows.NewRow();
            row["Type"] = type;
            row["BatchNumber"] = "B1";
            row["SubBatchNumber"] = "1";
            row["DeviceID"] = "JetScan1";
            row["CurrencyCode"] = "EUR";
            row["Denomination"] = "20";
            row[type == "Check" ? "Micr#" : type == "Note" ? "SerialNumber" : "TicketNumber"] = number;
            row["ImageFilePath"] = front;
            row["ImageFileURL"] = frontUrl;
            row["BackImageFilePath"] = back;
            rows.Rows.Add(row);
        }

        /// <summary>All streams of the PDF, decompressed: page contents, the page-count template and images.</summary>
        static string Streams(byte[] pdf)
        {
            var reader = new PdfReader(pdf);
            var text = new StringBuilder();
            for (int i = 1; i < reader.XrefSize; i++)
            {
                if (reader.GetPdfObject(i) is PrStream stream && !PdfName.Image.Equals(stream.Get(PdfName.Subtype)))
                    text.Append(Encoding.ASCII.GetString(PdfReader.GetStreamBytes(stream)));
            }
            return text.ToString();
        }

        static int Count(byte[] pdf, string what)
        {
            return Regex.Matches(Encoding.ASCII.GetString(pdf), Regex.Escape(what)).Count;
        }
    }
}
