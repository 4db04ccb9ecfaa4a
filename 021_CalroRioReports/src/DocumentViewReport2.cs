/*
 * DocumentViewReport2 is a stripped-down variant of DocumentViewReport. It has no main header and
 * no table header, and it uses two columns: a single line of type text and the front image.
 * Because nothing is drawn above the first table, the page header is turned on for the first page
 * as well. Its own SetColors both alternates the row shading and advances Count, which the loop
 * uses to restart the table every 100 rows.
 */
using System.Data;
using iTextSharp.text;

namespace CalroRio.Reports
{
    public class DocumentViewReport2 : DocumentViewReport
    {
        public DocumentViewReport2()
        {
        }

        public DocumentViewReport2(PdfReportConfig reportConfig)
            : base(reportConfig)
        {
        }

        protected override void SetPageEventHelper()
        {
            base.SetPageEventHelper();
            // This is needed because WriteMainHeader below draws nothing, so page one would
            // otherwise carry no batch or device information.
            PageEventHelper.ShowFirstPageHeader = true;
        }

        protected override void WriteMainHeader()
        {
        }

        protected override float[] GetDocumentTableRelativeWidths()
        {
            // The two columns are the type text and the front image, regardless of HasChecks or
            // the image modes.
            return new float[] { .75f, 1f };
        }

        protected override void AddDocumentTableHeader()
        {
        }

        protected override void WriteDocumentTableRows()
        {
            foreach (DataRow dataRow in DocumentData)
            {
                SetColors();
                // The type text always stays on one line here, unlike AddTypeCell in the base
                // report, and it is not trimmed.
                PdfWriter.AddTextCell(dataRow["CurrencyCode"] + " " +
                    dataRow["Type"] + " " + dataRow["Denomination"]);
                AddFrontImageCell(dataRow);

                if (Count % 100 == 0)
                {
                    PdfWriter.EndTable();
                    PdfWriter.StartTable(RelativeWidths, 0f, 0f);
                }
            }
        }

        protected override void SetColors()
        {
            if (ReportConfig.ColoredRows)
            {
                // Rows alternate gray and white only when ColoredRows is on; otherwise the
                // writer's current cell color is left alone. If Count starts at 0, the first row
                // is gray.
                PdfWriter.CellColor = Count % 2 == 0 ? GrayBackground : WhiteBackground;
            }

            // Count increases on every row whether or not coloring is on. Because this happens
            // before the check in WriteDocumentTableRows, the table restarts after the 100th row.
            Count++;
        }
    }
}
