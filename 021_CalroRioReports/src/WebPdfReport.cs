/*
 * Produces a letter-size PDF as a byte array, opening it under a file name only when one is given,
 * from a set of document rows. The base class runs a fixed sequence of steps and leaves the page
 * events, main header, column widths, table header, rows and footer to subclasses. Callers supply
 * rows, label data, config and report type through the setters or the GeneratePdf overloads, and
 * every overload ends in GeneratePdf(String). Subclass row writers build each row from the shared
 * helpers here, which choose row colours, the identifying text, and full or thumbnail images. The
 * image path helpers record in a static flag whether the chosen path is a local file or a URL, and
 * GetImage reads that flag, so a path helper must run right before an image is loaded.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace CalroRio.Reports {
    public abstract class WebPdfReport {

        protected abstract void Initialize();
        protected abstract void SetPageEventHelper();
        protected abstract void WriteMainHeader();
        protected abstract Single[] GetDocumentTableRelativeWidths();
        protected abstract void AddDocumentTableHeader();
        protected abstract void WriteDocumentTableRows();
        protected abstract void WriteMainFooter();

        /// <summary>
        /// Row limit per table: subclasses end the table and start a new one with RelativeWidths
        /// each time Count reaches a multiple of this.
        /// </summary>
        protected const Int32 MaxTableSize = 100;
        /// <summary>
        /// Padding that AddImageCell and AddThumbnailCell restore after they drop image padding to
        /// NoPadding.
        /// </summary>
        protected CellPadding DefaultPadding = new CellPadding( PdfReportWriter.DefaultCellPadding );
        protected BaseColor GrayBackground = new BaseColor( 0xDDDDDD );
        protected CellPadding NoPadding = new CellPadding( 0 );
        protected BaseColor WhiteBackground = BaseColor.White;

        /// <summary>
        /// Number of rows styled so far. SetColors reads it for alternating colours, and subclasses
        /// use it to split tables.
        /// </summary>
        private Int32 _count;
        private DataRowCollection _documentData;
        private FieldData _fieldData;
        private String _fileName;
        private DataRow _labelData;
        private Font _micrFont;
        private HeaderFooterPageEventHelper _pageEventHelper;
        private PdfReportWriter _pdfWriter;
        private Single[] _relativeWidths;
        private ReportType _reportType;
        private PdfReportConfig _reportConfig;
        /// <summary>
        /// Thread-static, so every report instance on the same thread shares it: GetFrontImagePath
        /// and GetBackImagePath set it, and GetImage reads it.
        /// </summary>
        [ThreadStatic]
        private static Boolean _useUrl;

        /// <summary>
        /// Starts with the default field captions, a default config and an attempt to load the MICR
        /// font; MicrFont stays null if that attempt fails.
        /// </summary>
        protected WebPdfReport() {
            Count = 0;
            FieldData = GetFieldData();
            ReportConfig = new PdfReportConfig();
            SetMicrFont();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then replaces its default config with the
        /// given one.
        /// </summary>
        protected WebPdfReport( PdfReportConfig reportConfig ) : this() {
            Count = 0;
            FieldData = GetFieldData();
            ReportConfig = reportConfig;
            SetMicrFont();
        }

        protected Int32 Count {
            get { return _count; }
            set { _count = value; }
        }

        protected DataRowCollection DocumentData {
            get { return _documentData; }
            set { _documentData = value; }
        }

        protected FieldData FieldData {
            get { return _fieldData; }
            set { _fieldData = value; }
        }

        protected String FileName {
            get { return _fileName; }
            set { _fileName = value; }
        }

        protected DataRow LabelData {
            get { return _labelData; }
            set { _labelData = value; }
        }

        protected Font MicrFont {
            get { return _micrFont; }
            set { _micrFont = value; }
        }

        protected HeaderFooterPageEventHelper PageEventHelper {
            get { return _pageEventHelper; }
            set { _pageEventHelper = value; }
        }

        protected PdfReportWriter PdfWriter {
            get { return _pdfWriter; }
            set { _pdfWriter = value; }
        }

        protected Single[] RelativeWidths {
            get { return _relativeWidths; }
            set { _relativeWidths = value; }
        }

        protected ReportType ReportType {
            get { return _reportType; }
            set { _reportType = value; }
        }

        protected PdfReportConfig ReportConfig {
            get { return _reportConfig; }
            set { _reportConfig = value; }
        }

        protected static Boolean UseUrl {
            get { return _useUrl; }
            set { _useUrl = value; }
        }

        public void SetDocumentData( DataRowCollection documentData ) {
            if( documentData == null ) {
                throw new ArgumentNullException( "documentData" );
            }
            DocumentData = documentData;
        }

        public void SetFieldData( FieldData fieldData ) {
            if( fieldData == null ) {
                throw new ArgumentNullException( "fieldData" );
            }
            FieldData = fieldData;
        }

        public void SetLabelData( DataRow labelData ) {
            if( labelData == null ) {
                throw new ArgumentNullException( "labelData" );
            }
            LabelData = labelData;
        }

        public void SetReportConfig( PdfReportConfig reportConfig ) {
            if( reportConfig == null ) {
                throw new ArgumentNullException( "reportConfig" );
            }
            ReportConfig = reportConfig;
        }

        public void SetReportType( ReportType reportType ) {
            ReportType = reportType;
        }

        /// <summary>
        /// No label data is passed, so AddLabels writes nothing, and the report type is
        /// ReportType.None.
        /// </summary>
        public virtual Byte[] GeneratePdf( DataRowCollection documentData, String fileName = null ) {
            return GeneratePdf( documentData, null, ReportType.None, fileName );
        }

        /// <summary>
        /// Stores the inputs on the instance before generating, so they stay set for later calls to
        /// GeneratePdf(String).
        /// </summary>
        public virtual Byte[] GeneratePdf( DataRowCollection documentData, DataRow labelData, ReportType reportType, String fileName = null ) {
            if( documentData == null ) {
                throw new ArgumentNullException( "documentData" );
            }
            DocumentData = documentData;
            LabelData = labelData;
            ReportType = reportType;
            return GeneratePdf( fileName );
        }

        /// <summary>
        /// A fresh PdfReportWriter is made on each call. Initialize and SetPageEventHelper run
        /// before the document is opened, so writer settings and page events are in place for the
        /// first page. On any exception after opening, the error text is written into the still-open
        /// document, which is then force-closed, and whatever bytes exist are returned instead of
        /// rethrowing; an exception before the document is open is rethrown.
        /// </summary>
        public virtual Byte[] GeneratePdf( String fileName = null ) {
            FileName = fileName;
            try {
                PdfWriter = new PdfReportWriter();
                Initialize();
                SetPageEventHelper();
                OpenPdfDocument();
                WriteMainHeader();
                WriteDocumentTable();
                WriteMainFooter();
                PdfWriter.Close();
                return PdfWriter.GetRawData();
            } catch( Exception ex ) {
                if( PdfWriter == null || !PdfWriter.IsOpen ) {
                    throw;
                }
                WriteException( ex );
                PdfWriter.ForceClose();
                return PdfWriter.GetRawData();
            }
        }

        /// <summary>
        /// Letter page with fixed margins. The file-name overload of Open is used only when
        /// FileName is not null.
        /// </summary>
        protected virtual void OpenPdfDocument() {
            Rectangle letterSize = new Rectangle( PageSize.Letter );
            if( FileName != null ) {
                PdfWriter.Open( FileName, letterSize, 50, 50, 60, 50 );
            } else {
                PdfWriter.Open( letterSize, 50, 50, 60, 50 );
            }
        }

        /// <summary>
        /// The widths are kept in RelativeWidths so a subclass can restart the table with the same
        /// columns.
        /// </summary>
        protected virtual void WriteDocumentTable() {
            RelativeWidths = GetDocumentTableRelativeWidths();
            PdfWriter.StartTable( RelativeWidths, 0.0f, 0.0f );
            AddDocumentTableHeader();
            WriteDocumentTableRows();
            PdfWriter.EndTable();
        }

        /// <summary>
        /// For each character c, writes a paragraph built from LabelData column "Label{c}Title" and
        /// row column "TextField{c}". A column that is missing or does not cast to String, such as
        /// DBNull, is skipped, and so is an empty title. Example: chars "AB", with LabelATitle
        /// "Amount" and TextFieldA "12.50", gives "Amount: 12.50"; if LabelBTitle is empty, B
        /// writes nothing.
        /// </summary>
        protected virtual void AddLabels( IEnumerable chars, DataRow row ) {
            if( LabelData == null ) {
                return;
            }
            foreach( Object charter in chars ) {
                String title = "Label" + charter + "Title";
                String titleText;
                try {
                    titleText = ( String )LabelData[title];
                } catch( Exception ) {
                    continue;
                }
                if( String.IsNullOrEmpty( titleText ) ) {
                    continue;
                }
                String real = "TextField" + charter;
                String realText;
                try {
                    realText = ( String )row[real];
                } catch( Exception ) {
                    continue;
                }
                String label = titleText + ": " + realText;
                AddLabel( label );
            }
        }

        protected virtual void AddLabel( String text ) {
            PdfWriter.AddParagraph( text );
        }

        /// <summary>
        /// Call once per row, before its cells. With ColoredRows the first row is white, the second
        /// gray, and so on; Count advances even when colouring is off.
        /// </summary>
        protected virtual void SetColors() {
            if( ReportConfig.ColoredRows ) {
                PdfWriter.CellColor = ( Count % 2 == 0 ) ? WhiteBackground : GrayBackground;
            }
            Count++;
        }

        /// <summary>
        /// Uses the first non-empty value of Micr#, SerialNumber, TicketNumber, then DocData.
        /// DBNull values become empty strings through ToString and fall through to the next column;
        /// a missing column throws out to GeneratePdf's handler.
        /// </summary>
        protected virtual void AddDocumentDataCell( DataRow row ) {
            if( !String.IsNullOrEmpty( row["Micr#"].ToString() ) ) {
                if( MicrFont != null ) {
                    // Characters are remapped before they are drawn in the MICR font; both '-' and
                    // '=' become 'D'.
                    String s = row["Micr#"].ToString().Replace( ':', 'A' ).Replace( '/', 'B' ).Replace( '<', 'C' ).Replace( '-', 'D' ).Replace( '=', 'D' );
                    PdfWriter.AddTextCell( s, MicrFont );
                } else {
                    String s = row["Micr#"].ToString();
                    PdfWriter.AddTextCell( s );
                }
            } else if( !String.IsNullOrEmpty( row["SerialNumber"].ToString() ) ) {
                PdfWriter.AddTextCell( row["SerialNumber"].ToString() );
            } else if( !String.IsNullOrEmpty( row["TicketNumber"].ToString() ) ) {
                PdfWriter.AddTextCell( row["TicketNumber"].ToString() );
            } else {
                PdfWriter.AddTextCell( row["DocData"].ToString() );
            }
        }

        /// <summary>
        /// Only FullImages and Thumbnails add a cell; any other BackImages mode adds nothing to the
        /// row.
        /// </summary>
        protected virtual void AddBackImageCell( DataRow row ) {
            switch( ReportConfig.BackImages ) {
                case ImageMode.FullImages: {
                        AddImageCell( GetBackImagePath( row ) );
                        break;
                    }
                case ImageMode.Thumbnails: {
                        AddThumbnailCell( GetBackImagePath( row ) );
                        break;
                    }
            }
        }

        /// <summary>
        /// Same rule as AddBackImageCell, driven by FrontImages.
        /// </summary>
        protected virtual void AddFrontImageCell( DataRow row ) {
            switch( ReportConfig.FrontImages ) {
                case ImageMode.FullImages: {
                        AddImageCell( GetFrontImagePath( row ) );
                        break;
                    }
                case ImageMode.Thumbnails: {
                        AddThumbnailCell( GetFrontImagePath( row ) );
                        break;
                    }
            }
        }

        /// <summary>
        /// Image cells get no padding, and afterwards the padding is set to DefaultPadding rather
        /// than to any earlier value. If the image cannot be loaded, a text cell with null text is
        /// added in its place, so the row still gets a cell here.
        /// </summary>
        protected virtual void AddImageCell( String imagePath ) {
            PdfWriter.CellImagePadding = NoPadding;
            try {
                Image image = Image.GetInstance( imagePath );
                PdfWriter.AddImageCell( image, true );
            } catch( Exception ) {
                PdfWriter.AddTextCell( null, PdfReportWriter.SmallCourier );
            }
            PdfWriter.CellImagePadding = DefaultPadding;
        }

        /// <summary>
        /// Loads the image through GetImage, so a path helper must have set UseUrl first. The
        /// thumbnail is a quarter of each side, using integer division (1600x800 becomes 400x200),
        /// and is handed to iTextSharp as JPEG. Any failure adds a null text cell instead.
        /// </summary>
        protected virtual void AddThumbnailCell( String imagePath ) {
            PdfWriter.CellImagePadding = NoPadding;
            try {
                using( System.Drawing.Image image = GetImage( imagePath ) ) {
                    Int32 width = image.Width / 4;
                    Int32 height = image.Height / 4;
                    // GetThumbnailImage requires the abort callback; this one returns false, so it
                    // never aborts.
                    using( System.Drawing.Image thumbnail = image.GetThumbnailImage( width, height, () => false, IntPtr.Zero ) ) {
                        using( MemoryStream jpegStream = new MemoryStream() ) {
                            thumbnail.Save( jpegStream, ImageFormat.Jpeg );
                            Image jpg = Image.GetInstance( jpegStream.ToArray() );
                            PdfWriter.AddImageCell( jpg, true );
                        }
                    }
                }
            } catch( Exception ) {
                PdfWriter.AddTextCell( null, PdfReportWriter.SmallCourier );
            }
            PdfWriter.CellImagePadding = DefaultPadding;
        }

        /// <summary>
        /// Downloads the bytes when UseUrl is set and otherwise reads the file. The caller owns the
        /// returned image and disposes it.
        /// </summary>
        protected virtual System.Drawing.Image GetImage( String imagePath ) {
            System.Drawing.Image imageParameter;
            if( UseUrl ) {
                WebClient webClient = new WebClient();
                Byte[] imageBytes = webClient.DownloadData( imagePath );
                // The stream stays open for the image's lifetime, as FromStream requires.
                MemoryStream stream = new MemoryStream( imageBytes );
                imageParameter = System.Drawing.Image.FromStream( stream );
            } else {
                imageParameter = System.Drawing.Image.FromFile( imagePath );
            }
            return imageParameter;
        }

        /// <summary>
        /// Uses BackImageFilePath when that file exists and otherwise BackImageFileURL; an empty
        /// path also counts as missing. Sets the static UseUrl to match, for the next GetImage
        /// call.
        /// </summary>
        protected virtual String GetBackImagePath( DataRow row ) {
            UseUrl = false;
            String path = row["BackImageFilePath"].ToString();
            if( !File.Exists( path ) ) {
                path = row["BackImageFileURL"].ToString();
                UseUrl = true;
            }
            return path;
        }

        /// <summary>
        /// Same rule as GetBackImagePath, using the front image columns ImageFilePath and
        /// ImageFileURL.
        /// </summary>
        protected virtual String GetFrontImagePath( DataRow row ) {
            UseUrl = false;
            String path = row["ImageFilePath"].ToString();
            if( !File.Exists( path ) ) {
                path = row["ImageFileURL"].ToString();
                UseUrl = true;
            }
            return path;
        }

        /// <summary>
        /// Default captions for table headers and labels; SetFieldData can replace the whole set.
        /// </summary>
        private static FieldData GetFieldData() {
            return new FieldData {
                BatchNumber = "Batch",
                DeviceId = "Device Name",
                Differences = "Differences",
                DocumentCount = "Documents Counted",
                DocumentType = "Type",
                DummyField = "DUMMY!",
                Image = "Image",
                Images = "Images",
                Micr = "SN/MICR/Barcode",
                SourceBatchNumber = "Source Batch",
                SourceDeviceId = "Source Device Name",
                SourceImage = "Source Image",
                SourceSerialNumber = "Source Serial Number",
                SourceStartTime = "Source Start Time",
                SourceSubBatchNumber = "Source Sub-batch",
                StartTime = "Start Time",
                SubBatchNumber = "Sub-batch",
                TargetBatchNumber = "Target Batch",
                TargetDeviceId = "Target Device Name",
                TargetImage = "Target Image",
                TargetSerialNumber = "Target Serial Number",
                TargetStartTime = "Target Start Time",
                TargetSubBatchNumber = "Target Sub-batch"
            };
        }

        /// <summary>
        /// Loads MICR.ttf from the application's base directory with Cp1252 encoding, embedded, at
        /// 8 points. Errors are only written to the console and leave MicrFont null, so document
        /// data then prints in the normal font.
        /// </summary>
        private void SetMicrFont() {
            try {
                String fontPath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "MICR.ttf" );
                BaseFont baseFont = BaseFont.CreateFont( fontPath, "Cp1252", true );
                MicrFont = new Font( baseFont, 8 );
            } catch( Exception ex ) {
                Console.WriteLine( ex );
            }
        }

        /// <summary>
        /// Writes the full exception text into the report in 8-point bold blue Courier.
        /// </summary>
        protected virtual void WriteException( Exception exception ) {
            PdfWriter.AddParagraph( exception.ToString(),
                FontFactory.GetFont( FontFactory.COURIER_BOLD, 8, BaseColor.Blue ) );
        }
    }
}
