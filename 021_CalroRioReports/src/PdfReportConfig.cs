/*
 * PdfReportConfig holds the report options, which default to full front and back images and
 * colored rows.
 */
namespace CalroRio.Reports
{
    public class PdfReportConfig
    {
        public PdfReportConfig()
        {
            BackImages = ImageMode.FullImages;
            FrontImages = ImageMode.FullImages;
            ColoredRows = true;
        }

        public ImageMode BackImages { get; set; }

        public ImageMode FrontImages { get; set; }

        public bool ColoredRows { get; set; }
    }
}
