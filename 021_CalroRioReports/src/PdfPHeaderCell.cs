using iTextSharp.text.pdf;

namespace CalroRio.Reports
{
    /// <summary>
    /// Header cell of a table. iTextSharp.LGPLv2.Core has no PdfPHeaderCell, so a plain PdfPCell stands for it.
    /// </summary>
    public class PdfPHeaderCell : PdfPCell
    {
    }
}
