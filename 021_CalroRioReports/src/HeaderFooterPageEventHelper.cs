/*
 * HeaderFooterPageEventHelper draws running text on each page through iTextSharp page events.
 * OnOpenDocument prepares the font, the direct content and a small template; OnEndPage draws the
 * header, the footer and "Page N of " followed by that template; OnCloseDocument finally writes
 * the page total into the template. Because the template is shared, every page shows the same
 * total once the document is closed. The header and footer texts appear only from page two onwards
 * unless ShowFirstPageHeader is set.
 */
using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace CalroRio.Reports
{
    public class HeaderFooterPageEventHelper : PdfPageEventHelper
    {
        // This is the contentbyte object of the writer
        private PdfContentByte _contentByte;

        /// <summary>
        /// This placeholder is stamped after "Page N of " on every page and filled with the total
        /// only in OnCloseDocument.
        /// </summary>
        private PdfTemplate _template;
        private BaseFont _baseFont;

        public HeaderFooterPageEventHelper()
        {
            // These defaults are printed as-is unless the caller overwrites them. Setting a text
            // to null or empty hides it.
            HeaderLeft = "Uninitialized.";
            HeaderRight = "Uninitialized";
            FooterLeft = "FooterLeft";
        }

        public string HeaderLeft { get; set; }

        public string HeaderRight { get; set; }

        public string FooterLeft { get; set; }

        public bool ShowFirstPageHeader  { get; set; }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                _baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                _contentByte = writer.DirectContent;
                // The template is 50 by 50 points and holds the page-total digits.
                _template = _contentByte.CreateTemplate(50, 50);
            }
            catch (DocumentException)
            {
            }
            catch (IOException)
            {
            }
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // header
            float headerLeftX = document.PageSize.GetLeft(document.LeftMargin);
            // GetTop(TopMargin - 10) places the header baseline 10 points above the top margin
            // line, inside the margin area.
            float headerY = document.PageSize.GetTop(document.TopMargin - 10f);
            // The header and footer texts are drawn in gray. The page counter later switches to
            // black, and the fill is reset to gray at the start of each page.
            _contentByte.SetRgbColorFill(100, 100, 100);
          
            if (!String.IsNullOrEmpty(HeaderLeft) && (writer.PageNumber > 1 || ShowFirstPageHeader))
            {
                _contentByte.BeginText();
                _contentByte.SetFontAndSize(_baseFont, 8);
                _contentByte.SetTextMatrix(headerLeftX, headerY);
                _contentByte.ShowText(HeaderLeft);
                _contentByte.EndText();
            }

            float textBase = document.PageSize.GetRight(document.RightMargin);
            if (!String.IsNullOrEmpty(HeaderRight) && (writer.PageNumber > 1 || ShowFirstPageHeader))
            {
                _contentByte.BeginText();
                _contentByte.SetFontAndSize(_baseFont, 8);
                // The right header is right-aligned so that it ends at the right margin, whatever
                // its length.
                _contentByte.ShowTextAligned(PdfContentByte.ALIGN_RIGHT, HeaderRight, textBase, headerY, 0);
                _contentByte.EndText();
            }

            // footer
            float footerLeftY = document.PageSize.GetBottom(document.BottomMargin - 10f);
            if (!String.IsNullOrEmpty(FooterLeft) && (writer.PageNumber > 1 || ShowFirstPageHeader))
            {
                _contentByte.BeginText();
                _contentByte.SetFontAndSize(_baseFont, 8);
                _contentByte.SetTextMatrix(headerLeftX, footerLeftY);
                _contentByte.ShowText(FooterLeft);
                _contentByte.EndText();
            }

            // The page counter starts 100 points left of the right margin, on the same baseline as
            // the left footer.
            textBase = document.PageSize.GetRight(document.RightMargin) - 100;
            string text = "Page " + writer.PageNumber + " of ";
            _contentByte.BeginText();
            _contentByte.SetRgbColorFill(0, 0, 0);
            _contentByte.SetFontAndSize(_baseFont, 10);
            _contentByte.SetTextMatrix(textBase, footerLeftY);
            _contentByte.ShowText(text);
            _contentByte.EndText();

            // The template is placed exactly at the end of the measured "Page N of " text, so the
            // total lines up with that text at 10 pt.
            float length = _baseFont.GetWidthPoint(text, 10);
            _contentByte.AddTemplate(_template, textBase + length, footerLeftY);
        }

        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);

            _template.BeginText();
            _template.SetFontAndSize(_baseFont, 10);
            _template.SetTextMatrix(0, 0);
            // The writer's page number minus one is written as the total. The template shares one
            // drawing, so this single write shows on every page.
            _template.ShowText("" + (writer.PageNumber - 1));
            _template.EndText();
        }
    }
}
