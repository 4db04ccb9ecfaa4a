/*
 * DocumentViewReport renders one PDF row per document from DocumentData. GeneratePdf first scans
 * the rows to set HasChecks and ShowBackImages and then hands off to the base report. The layout
 * overrides below read those flags: the page header and footer, a two-column main header built
 * from the first row, the column widths, the table header and the per-row cells. Every override
 * that reads DocumentData[0] requires at least one row. The rows are written in table chunks that
 * are ended and restarted whenever Count reaches a multiple of 100.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using iTextSharp.text;

namespace CalroRio.Reports
{
    public class DocumentViewReport : WebPdfReport
    {
        /// <summary>
        /// This is the column count of the main header table, and AddLabel spans both columns so
        /// that a label fills a whole row.
        /// </summary>
        private const int NumberHeaderColumns = 2;

        public DocumentViewReport()
        {
        }

        public DocumentViewReport(PdfReportConfig reportConfig)
            : base(reportConfig)
        {
        }

        private bool ShowBackImages { get; set; }

        protected bool HasChecks { get; set; }

        private string TypeDelimiter { get; set; }

        public override byte[] GeneratePdf(string fileName = null)
        {
            // A single Check or Checks row switches the whole report into check layout, which uses
            // a narrow first column, a newline delimiter and forced back images.
            HasChecks = DocumentData.Cast<DataRow>().Any(dataRow => dataRow["Type"].ToString() == "Check" || dataRow["Type"].ToString() == "Checks");

            // Show back images if hasBackImages and mode is full images or thumbnails
            bool hasBackImages = false;
            // When there are no checks, back images count as present if any row has a non-empty
            // back image URL or path.
            if (!HasChecks)
            {
                foreach (DataRow dataRow in DocumentData)
                {
                    if (!string.IsNullOrEmpty(dataRow["BackImageFileURL"].ToString()) ||
                        !string.IsNullOrEmpty(dataRow["BackImageFilePath"].ToString()))
                    {
                        hasBackImages = true;
                    }
                }
            }
            else
            {
                hasBackImages = true;
            }

            // Back images appear only if the config mode is FullImages or Thumbnails and images
            // exist. For example, a Thumbnails mode with no back image data still gives false.
            ShowBackImages = ReportConfig.BackImages == ImageMode.FullImages ||
                ReportConfig.BackImages == ImageMode.Thumbnails ? hasBackImages : false;

            // The flags are set before the base call because the overrides below read them.
            return base.GeneratePdf(fileName);
        }

        protected override void Initialize()
        {
            PdfWriter.CellBorder = 0;
        }

        protected override void SetPageEventHelper()
        {
            string headerLeft;
            string headerRight = null;
            string footerLeft = null;
            // Non-device reports show the batch and sub-batch on the left, the device on the right
            // and the start time in the footer. Device reports show only the device ID. In that
            // case HeaderRight and FooterLeft stay null, so the helper skips them.
            if (ReportType != ReportType.Device)
            {
                headerLeft = FieldData.BatchNumber + ": " +
                    DocumentData[0]["BatchNumber"] + "   " + FieldData.SubBatchNumber + ": " +
                    DocumentData[0]["SubBatchNumber"];
                headerRight = FieldData.DeviceId + ": " + DocumentData[0]["DeviceID"];
                footerLeft = FieldData.StartTime + ": " + DocumentData[0]["StartTime"];
            }
            else
            {
                headerLeft = FieldData.DeviceId + ": " + DocumentData[0]["DeviceID"];
            }

            PageEventHelper = new HeaderFooterPageEventHelper
                                {
                                    HeaderLeft = headerLeft,
                                    HeaderRight = headerRight,
                                    FooterLeft = footerLeft,
                                };
            PdfWriter.SetPageEventHelper(PageEventHelper);
        }

        protected override void WriteMainHeader()
        {
            // The gray, 14 pt styling applies only to this header table. The last three lines
            // restore the writer defaults for the tables that follow.
            PdfWriter.CellColor = GrayBackground;
            PdfWriter.CellFont = FontFactory.GetFont("Times-Roman", 14, (int)Font.NORMAL);
            PdfWriter.CellTextPadding = new CellPadding(4);
            PdfWriter.StartTable(NumberHeaderColumns, 0f, 0f);

            // The six text cells fill three rows of the two-column table. The empty cell completes
            // the row that begins with the document count, before the labels are added.
            if (ReportType != ReportType.Device)
            {
                PdfWriter.AddTextCell(FieldData.BatchNumber + ": " + DocumentData[0]["BatchNumber"]);
                PdfWriter.AddTextCell(FieldData.DeviceId + ": " + DocumentData[0]["DeviceID"], 2);
                PdfWriter.AddTextCell(FieldData.SubBatchNumber + ": " + DocumentData[0]["SubBatchNumber"]);
                PdfWriter.AddTextCell(FieldData.StartTime + ": " + DocumentData[0]["StartTime"], 2);
                PdfWriter.AddTextCell(FieldData.DocumentCount + ": " + DocumentData[0]["DocumentCount"]);
                PdfWriter.AddTextCell("");
                AddLabels(new[] { 'A', 'B', 'C', 'D', 'E', 'F' }, DocumentData[0]);
            }
            else
            {
                // The device layout uses wider padding and pairs the device ID with an empty cell
                // so that the single row is complete.
                PdfWriter.CellTextPadding = new CellPadding(6);
                PdfWriter.AddTextCell(FieldData.DeviceId + ": " + DocumentData[0]["DeviceID"]);
                PdfWriter.AddTextCell("");
            }

            PdfWriter.EndTable();
            PdfWriter.CellColor = BaseColor.White;
            PdfWriter.CellFont = PdfReportWriter.DefaultFont;
            PdfWriter.CellTextPadding = new CellPadding(PdfReportWriter.DefaultCellPadding);
        }

        protected override float[] GetDocumentTableRelativeWidths()
        {
            // The column widths are type/denomination, data, then an optional front image and an
            // optional back image. For a check report with both image modes on, the array is {0.5,
            // 1.5, 0.5, 0.5}. A non-check, non-device report with no images gives {0.8, 1.5}.
            float firstWidth = HasChecks || ReportType == ReportType.Device ? .5f : .8f;

            var relativeWidths = new List<float> { firstWidth, 1.5f };
            if (ReportConfig.FrontImages == ImageMode.FullImages || ReportConfig.FrontImages == ImageMode.Thumbnails)
            {
                relativeWidths.Add(.5f);
            }
            if (ShowBackImages)
            {
                relativeWidths.Add(.5f);
            }
            return relativeWidths.ToArray();
        }

        protected override void AddDocumentTableHeader()
        {
            PdfWriter.CellColor = BaseColor.Gray;
            PdfWriter.CellFont = new Font(PdfReportWriter.LargeTimesRoman) { Color = BaseColor.White };
            PdfWriter.AddTextCell(FieldData.DocumentType);
            PdfWriter.AddTextCell(FieldData.Micr);

            // When both image columns are shown, one Images header spans them both. When only one
            // is shown, the header reads Image. When neither is shown, no image header is added,
            // which keeps the header cell count equal to the column count.
            bool singleImage = ReportConfig.FrontImages == ImageMode.FullImages || ReportConfig.FrontImages == ImageMode.Thumbnails;
            if (singleImage && ShowBackImages)
            {
                PdfWriter.CellColumnSpan = 2;
                PdfWriter.AddTextCell(FieldData.Images, 1);
                // The column span is reset to 0 so that later cells do not inherit the span of 2.
                PdfWriter.CellColumnSpan = 0;
            }
            else if (singleImage || ShowBackImages)
            {
                PdfWriter.AddTextCell(FieldData.Image, 1);
            }

            PdfWriter.CellColor = BaseColor.White;
            PdfWriter.CellFont = PdfReportWriter.DefaultFont;
        }

        protected override void WriteDocumentTableRows()
        {
            // Check and device reports break the type text onto a new line, while other reports
            // keep it on one line. See AddTypeCell.
            TypeDelimiter = HasChecks || ReportType == ReportType.Device ? Environment.NewLine : " ";
            foreach (DataRow dataRow in DocumentData)
            {
                SetColors();

                AddTypeCell(dataRow);
                AddDocumentDataCell(dataRow);
                AddFrontImageCell(dataRow);

                if (ShowBackImages)
                {
                    AddBackImageCell(dataRow);
                }

                // When Count is a multiple of 100, the current table is ended and a new one is
                // started with the same widths, so the rows are emitted in chunks.
                if (Count % 100 == 0)
                {
                    PdfWriter.EndTable();
                    PdfWriter.StartTable(RelativeWidths, 0f, 0f);
                }
            }
        }

        private void AddTypeCell(DataRow row)
        {
            string value;
            // For notes the delimiter follows the currency code, and for other types it follows
            // the type. With a space delimiter, EUR, Note and 20 give "EUR Note 20". With a
            // newline, EUR, Check and 5 give "EUR Check" on one line and "5" on the next.
            if (row["Type"].ToString() == "Note" || row["Type"].ToString() == "Notes")
            {
                value = row["CurrencyCode"] + TypeDelimiter + row["Type"] + " " + row["Denomination"];
            }
            else
            {
                value = row["CurrencyCode"] + " " + row["Type"] + TypeDelimiter + row["Denomination"];
            }
            // Trim(' ') strips only spaces, so an empty currency code or denomination leaves no
            // stray leading or trailing space, but a newline delimiter is kept.
            PdfWriter.AddTextCell(value.Trim(' '));
        }

        /// <summary>
        /// This empty override means the report draws no main footer block.
        /// </summary>
        protected override void WriteMainFooter()
        {
        }

        protected override void AddLabel(string text)
        {
            // The label spans both columns of the main header table, and the span is reset to 0
            // afterwards.
            PdfWriter.CellColumnSpan = 2;
            PdfWriter.AddTextCell(text);
            PdfWriter.CellColumnSpan = 0;
        }
    }
}
