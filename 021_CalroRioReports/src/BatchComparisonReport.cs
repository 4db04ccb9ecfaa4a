/*
 * Builds a batch comparison report with borderless cells: a gray title band, then one seven-column
 * row per compared document. Each row holds the source batch, serial number and image, then the
 * target serial number, image and batch, then the difference text. No footer is written.
 */
using System;
using System.Data;
using iTextSharp.text;

namespace CalroRio.Reports {
    public class BatchComparisonReport : WebPdfReport {
        protected override void Initialize() {
            // Cell settings on the writer persist, so a zero border applies to every cell in the
            // report.
            PdfWriter.CellBorder = 0;
        }

        /// <summary>
        /// Only the left side of the page header gets text; the right header and the left footer
        /// are left null.
        /// </summary>
        protected override void SetPageEventHelper() {
            PageEventHelper = new HeaderFooterPageEventHelper {
                HeaderLeft = "Batch Comparison Report",
                HeaderRight = null,
                FooterLeft = null
            };
            PdfWriter.SetPageEventHelper( PageEventHelper );
        }

        /// <summary>
        /// Draws a single gray title cell spanning both columns, then resets colour, font, padding
        /// and span so the document table starts from default styling.
        /// </summary>
        protected override void WriteMainHeader() {
            PdfWriter.CellColor = GrayBackground;
            PdfWriter.CellFont = PdfReportWriter.LargeTimesRoman;
            PdfWriter.CellTextPadding = new CellPadding( 6 );
            PdfWriter.StartTable( 2, 0.0f, 0.0f );
            PdfWriter.CellColumnSpan = 2;
            PdfWriter.AddTextCell( "Batch Comparison Results" );
            PdfWriter.CellColumnSpan = 0;
            PdfWriter.EndTable();

            PdfWriter.CellColor = BaseColor.White;
            PdfWriter.CellFont = PdfReportWriter.DefaultFont;
            PdfWriter.CellTextPadding = new CellPadding( PdfReportWriter.DefaultCellPadding );
        }

        /// <summary>
        /// Seven relative widths, one for each cell written per row; a .8 column is twice as wide
        /// as a .4 one.
        /// </summary>
        protected override Single[] GetDocumentTableRelativeWidths() {
            return new Single[] {.4F, .8f, .7f, .8f, .7f, .4f,.5f};
        }

        /// <summary>
        /// Header cells are centred white text on gray, and only the Differences caption gets a
        /// 10-point font. Styling is reset afterwards for the rows.
        /// </summary>
        protected override void AddDocumentTableHeader() {
            PdfWriter.CellAlignment = Element.ALIGN_CENTER;
            PdfWriter.CellColor = BaseColor.Gray;
            PdfWriter.CellFont = new Font( PdfReportWriter.StandardTimesRoman ) { Color = BaseColor.White };

            PdfWriter.AddTextCell( FieldData.SourceBatchNumber );
            PdfWriter.AddTextCell( FieldData.SourceSerialNumber );
            PdfWriter.AddTextCell( FieldData.SourceImage );
            PdfWriter.AddTextCell( FieldData.TargetSerialNumber );
            PdfWriter.AddTextCell( FieldData.TargetImage );
            PdfWriter.AddTextCell( FieldData.TargetBatchNumber );
            PdfWriter.AddTextCell( FieldData.Differences, new Font( PdfReportWriter.StandardTimesRoman ) { Color = BaseColor.White, Size = 10 } );

            PdfWriter.CellAlignment = Element.ALIGN_LEFT;
            PdfWriter.CellColor = BaseColor.White;
            PdfWriter.CellFont = PdfReportWriter.DefaultFont;
        }

        /// <summary>
        /// Source batch numbers are blue and target batch numbers red. Images come straight from
        /// the URL columns through AddImageCell, without the UseUrl path helpers.
        /// </summary>
        protected override void WriteDocumentTableRows() {
            PdfWriter.CellAlignment = Element.ALIGN_CENTER;
            Font blueFont = new Font( PdfReportWriter.DefaultFont ) { Color = BaseColor.Blue };
            Font redFont = new Font( PdfReportWriter.DefaultFont ) { Color = BaseColor.Red };
            foreach( DataRow row in DocumentData ) {
                SetColors();
                PdfWriter.AddTextCell( row["BatchNumber1"].ToString(), blueFont );
                PdfWriter.AddTextCell( row["SerialNumber1"].ToString() );
                AddImageCell( row["ImageURL1"].ToString() );
                PdfWriter.AddTextCell( row["SerialNumber2"].ToString() );
                AddImageCell( row["ImageURL2"].ToString() );
                PdfWriter.AddTextCell( row["BatchNumber2"].ToString(), redFont );
                PdfWriter.AddTextCell( row["Devience"].ToString() );
                // SetColors has already counted this row, so a new table starts after rows 100,
                // 200 and so on; the column header is not repeated in the new table.
                if( Count % MaxTableSize == 0 ) { //Add new table so that number of rows won't exceed PDF table limit.
                    PdfWriter.EndTable();
                    PdfWriter.StartTable( RelativeWidths, 0.0f, 0.0f );
                }
                
            }
            PdfWriter.CellAlignment = Element.ALIGN_LEFT;
        }

        protected override void WriteMainFooter() {
        }
    }
}
