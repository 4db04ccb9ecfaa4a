/*
 * Builds a PDF with iTextSharp through one stateful object: the caller opens a Document on a file
 * or in-memory stream, adds content, then closes it to finish the output. Three references act as
 * state flags. A non-null Document means a document is open, a non-null Table means a table is
 * being filled, and a non-null Paragraph means a paragraph is being built. Private CheckIf methods
 * throw typed exceptions when a call comes in the wrong state. Public properties hold defaults
 * (fonts, alignment, padding, leading, fit sizes) that the short overloads pass on to the full
 * ones, which build iText elements through private GetNew factories. After Close, in-memory output
 * is copied into RawData for GetRawData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace CalroRio.Reports
{
    /// <summary>
    /// Creates a PDF Document with tables and writes it to either a file or a memory stream.
    /// </summary>
    public class PdfReportWriter
    {
        #region Fields

        /// <summary>
        /// Spacing values are in PDF points (1/72 inch). DefaultCellPadding seeds both
        /// CellImagePadding and CellTextPadding in Initialize. DefaultTableSpacing is used before
        /// and after tables started without explicit spacing.
        /// </summary>
        public static readonly float DefaultCellPadding = 5.0f;
        public static readonly float DefaultTableSpacing = 5.0f;
        /// <summary>
        /// Used as both the X and Y offset by the image Write and WriteLine overloads that take no
        /// offsets.
        /// </summary>
        public static readonly float DefaultImageOffset = 0.0f;
        /// <summary>
        /// NaN is the default Leading handed to every Paragraph and Phrase built here. iText treats
        /// a NaN leading as unset and works out the line spacing from the font instead.
        /// </summary>
        public static readonly float DefaultLeading = float.NaN;

        /// <summary>
        /// Sizes in points for the ready-made fonts below. CreateNormalFont builds the same kind of
        /// font for any other family and size.
        /// </summary>
        public static readonly float LargeFontSize = 16;
        public static readonly float StandardFontSize = 12;
        public static readonly float SmallFontSize = 8;

        /// <summary>
        /// These Font objects are static and shared by every writer and every element that uses
        /// them. Changing one through its setters changes it everywhere, so build a new font with
        /// CreateNormalFont for a one-off style.
        /// </summary>
        public static readonly Font DefaultFont = new Font();

        /// <summary>
        /// Large, small and standard variants of the three base families, all normal style and
        /// black, the same as CreateNormalFont returns for that family and size.
        /// </summary>
        public static readonly Font LargeCourier = new Font(Font.COURIER, PdfReportWriter.LargeFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font LargeHelvetica = new Font(Font.HELVETICA, PdfReportWriter.LargeFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font LargeTimesRoman = new Font(Font.TIMES_ROMAN, PdfReportWriter.LargeFontSize, Font.NORMAL, BaseColor.Black);

        public static readonly Font SmallCourier = new Font(Font.COURIER, PdfReportWriter.SmallFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font SmallHelvetica = new Font(Font.HELVETICA, PdfReportWriter.SmallFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font SmallTimesRoman = new Font(Font.TIMES_ROMAN, PdfReportWriter.SmallFontSize, Font.NORMAL, BaseColor.Black);

        public static readonly Font StandardCourier = new Font(Font.COURIER, PdfReportWriter.StandardFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font StandardHelvetica = new Font(Font.HELVETICA, PdfReportWriter.StandardFontSize, Font.NORMAL, BaseColor.Black);
        public static readonly Font StandardTimesRoman = new Font(Font.TIMES_ROMAN, PdfReportWriter.StandardFontSize, Font.NORMAL, BaseColor.Black);

        /// <summary>
        /// Backing fields for the properties below. Initialize assigns every one of them, so their
        /// starting values are set there rather than in field initializers.
        /// </summary>
        private int _Alignment;
        private int _CellAlignment;
        private int _CellBorder;
        private BaseColor _CellColor;
        private int _CellColumnSpan;
        private bool _CellFitImage;
        private Font _CellFont;
        private CellPadding _CellImagePadding;
        private int _CellNumColumns;
        private float[] _CellRelativeWidths;
        private CellPadding _CellTextPadding;
        private float _FitHeight;
        private float _FitWidth;
        private Font _Font;
        /// <summary>
        /// Output file path. While it is non-null, the parameterless Open overloads write to this
        /// file instead of to memory. Close keeps it and Initialize clears it.
        /// </summary>
        private string _FullPath;
        /// <summary>
        /// Set by the OpenDocument helpers and cleared by Close and ForceClose. The state checks
        /// test Document for null, not this flag.
        /// </summary>
        private bool _IsOpen;
        private float _Leading;
        private float _TableWidthPercentage;
        /// <summary>
        /// A non-null value is the open-document state tested by CheckIfDocumentOpened and
        /// CheckIfDocumentNotOpened.
        /// </summary>
        private Document _Document;
        /// <summary>
        /// The Open overloads create one of these two streams for the writer to write into. Close
        /// reads MemoryStream to fill RawData.
        /// </summary>
        private FileStream _FileStream;
        private MemoryStream _MemoryStream;
        /// <summary>
        /// Not cleared by Close, so it is attached to every later document until Initialize or
        /// SetPageEventHelper replaces it.
        /// </summary>
        private PdfPageEventHelper _PageEventHelper;
        /// <summary>
        /// Paragraph being built between StartParagraph and EndParagraph. Null means none is in
        /// progress.
        /// </summary>
        private Paragraph _Paragraph;
        /// <summary>
        /// Bytes of the last in-memory document, copied by Close or ForceClose.
        /// </summary>
        private byte[] _RawData;
        /// <summary>
        /// Table being filled between StartTable and EndTable. Null means none is in progress.
        /// </summary>
        private PdfPTable _Table;
        private PdfWriter _Writer;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PdfReportWriter()
        {
            // All stream and document references are still null here, so Initialize only sets
            // default values and closes nothing.
            this.Initialize();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Default alignment, one of iText's Element.ALIGN_ constants, used by the AddParagraph and
        /// StartParagraph overloads that take no alignment.
        /// </summary>
        public int Alignment
        {
            get { return (this._Alignment); }
            set { this._Alignment = value; }
        }

        /// <summary>
        /// Default horizontal alignment for text and image cells. Header cells always take this
        /// value for the cell itself, even when an alignment argument is given.
        /// </summary>
        public int CellAlignment
        {
            get { return (this._CellAlignment); }
            set { this._CellAlignment = value; }
        }

        /// <summary>
        /// Border mask for text and image cells. Header cells use it only when useBorder is true
        /// and get 0, no border, otherwise.
        /// </summary>
        public int CellBorder
        {
            get { return (this._CellBorder); }
            set { this._CellBorder = value; }
        }

        /// <summary>
        /// Background for every cell built by the GetNew factories, header cells included.
        /// </summary>
        public BaseColor CellColor
        {
            get { return (this._CellColor); }
            set { this._CellColor = value; }
        }

        /// <summary>
        /// Column span given to text and image cells by the overloads without a span argument.
        /// Header cells ignore it and span the whole row.
        /// </summary>
        public int CellColumnSpan
        {
            get { return (this._CellColumnSpan); }
            set { this._CellColumnSpan = value; }
        }

        /// <summary>
        /// Passed as the fit flag to the PdfPCell image constructor: true scales the image to the
        /// cell, false keeps its own size.
        /// </summary>
        public bool CellFitImage
        {
            get { return (this._CellFitImage); }
            set { this._CellFitImage = value; }
        }

        /// <summary>
        /// Default font for text and header cells. Paragraphs use Font instead.
        /// </summary>
        public Font CellFont
        {
            get { return (this._CellFont); }
            set { this._CellFont = value; }
        }

        /// <summary>
        /// Padding for image cells only. Text and header cells use CellTextPadding.
        /// </summary>
        public CellPadding CellImagePadding
        {
            get { return (this._CellImagePadding); }
            set { this._CellImagePadding = value; }
        }

        /// <summary>
        /// Set by StartTable(int) and SetTableColumnCount. RestartTable reads it only when
        /// CellRelativeWidths is null.
        /// </summary>
        public int CellNumColumns
        {
            get { return (this._CellNumColumns); }
            set { this._CellNumColumns = value; }
        }

        /// <summary>
        /// Set by the width-based StartTable overloads and SetTableWidths, and cleared by the
        /// column-count overloads. While it is non-null, RestartTable uses it instead of
        /// CellNumColumns.
        /// </summary>
        public float[] CellRelativeWidths
        {
            get { return (this._CellRelativeWidths); }
            set { this._CellRelativeWidths = value; }
        }

        /// <summary>
        /// Padding for text cells and header cells.
        /// </summary>
        public CellPadding CellTextPadding
        {
            get { return (this._CellTextPadding); }
            set { this._CellTextPadding = value; }
        }

        /// <summary>
        /// Only AddImage(string) reads FitWidth and FitHeight. If either is above zero, both go to
        /// ScaleToFit as they stand. The default -1 for both leaves images at their own size.
        /// </summary>
        public float FitHeight
        {
            get { return (this._FitHeight); }
            set { this._FitHeight = value; }
        }

        public float FitWidth
        {
            get { return (this._FitWidth); }
            set { this._FitWidth = value; }
        }

        /// <summary>
        /// Default font for paragraphs. Cells use CellFont instead.
        /// </summary>
        public Font Font
        {
            get { return (this._Font); }
            set { this._Font = value; }
        }

        /// <summary>
        /// Setting this before a parameterless Open sends the output to this file instead of to
        /// memory.
        /// </summary>
        public string FullPath
        {
            get { return (this._FullPath); }
            set { this._FullPath = value; }
        }    

        /// <summary>
        /// Writing this property changes no other state. Whether a document is open is decided by
        /// Document.
        /// </summary>
        public bool IsOpen
        {
            get { return (this._IsOpen); }
            set { this._IsOpen = value; }
        }

        /// <summary>
        /// Leading in points given to every Paragraph and Phrase built by GetNewParagraph and
        /// GetNewPhrase.
        /// </summary>
        public float Leading
        {
            get { return (this._Leading); }
            set { this._Leading = value; }
        }

        /// <summary>
        /// Share of the width between the page margins that new tables take, where 100 is the full
        /// width. It is copied into each table at StartTable, so later changes do not reach a table
        /// already started.
        /// </summary>
        public float TableWidthPercentage
        {
            get { return (this._TableWidthPercentage); }
            set { this._TableWidthPercentage = value; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Private wrappers over the fields. The methods below read and write state through these,
        /// so the CheckIf guards see the same references the rest of the class uses.
        /// </summary>
        private Document Document
        {
            get { return (this._Document); }
            set { this._Document = value; }
        }

        private FileStream FileStream
        {
            get { return (this._FileStream); }
            set { this._FileStream = value; }
        }

        private MemoryStream MemoryStream
        {
            get { return (this._MemoryStream); }
            set { this._MemoryStream = value; }
        }

        private PdfPageEventHelper PageEventHelper
        {
            get { return (this._PageEventHelper); }
            set { this._PageEventHelper = value; }
        }

        private Paragraph Paragraph
        {
            get { return (this._Paragraph); }
            set { this._Paragraph = value; }
        }

        private byte[] RawData
        {
            get { return (this._RawData); }
            set { this._RawData = value; }
        }

        private PdfPTable Table
        {
            get { return (this._Table); }
            set { this._Table = value; }
        }

        private PdfWriter Writer
        {
            get { return (this._Writer); }
            set { this._Writer = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets (clears) the current state of this object.
        /// </summary>
        public void Initialize()
        {
            // Defaults are set first. Then any open document, streams and writer are closed and
            // dropped. An unfinished table or paragraph is discarded without being added. RawData
            // and FullPath are cleared too, so read GetRawData before calling this after Close.
            this.Alignment = Element.ALIGN_LEFT;
            this.CellAlignment = Element.ALIGN_LEFT;
            this.CellBorder = PdfPCell.BOX;
            this.CellColor = BaseColor.White;
            this.CellColumnSpan = 1;
            this.CellFitImage = false;
            this.CellFont = PdfReportWriter.DefaultFont;
            this.CellImagePadding = new CellPadding(PdfReportWriter.DefaultCellPadding);
            this.CellNumColumns = 0;
            this.CellRelativeWidths = null;
            this.CellTextPadding = new CellPadding(PdfReportWriter.DefaultCellPadding);
            this.FitHeight = -1;
            this.FitWidth = -1;
            this.Font = PdfReportWriter.DefaultFont;    
            this.FullPath = null;
            this.IsOpen = false;
            this.Leading = PdfReportWriter.DefaultLeading;
            this.TableWidthPercentage = 100;
            // Document is closed before Writer, the same order Close uses. Each close is skipped
            // when its reference is null, so on a fresh or already closed object this only resets
            // values.
            if (this.Document != null)
                this.Document.Close();
            if (this.FileStream != null)
                this.FileStream.Close();
            if (this.MemoryStream != null)
                this.MemoryStream.Close();
            if (this.Writer != null)
                this.Writer.Close();
            // Nulling Document returns the object to the not-opened state, so a following Open
            // passes CheckIfDocumentOpened.
            this.Document = null;
            this.FileStream = null;
            this.MemoryStream = null;
            this.PageEventHelper = null;
            this.Paragraph = null;
            this.RawData = null;
            this.Table = null;
            this.Writer = null;
        }

        /// <summary>
        /// Creates a normal font, i.e. NOT bold, italics, or a mixed style.
        /// </summary>
        /// <param name="fontFamily">Font family.</param>
        /// <param name="size">Font size.</param>
        /// <returns>A font.</returns>
        public static Font CreateNormalFont(int fontFamily, float size)
        {
            // Each call builds a new Font, so callers may change it without touching the shared
            // static fonts. Example: CreateNormalFont(Font.COURIER, 10) gives a
            // 10-point normal black Courier.
            return (new Font(fontFamily, size, Font.NORMAL, BaseColor.Black));
        }

        /// <summary>
        /// Sets the page event helper. (Needed for events like page numbers on pages. Must be set before opening.)
        /// </summary>
        /// <param name="pageEventHelper">Page event helper.</param>
        public void SetPageEventHelper(PdfPageEventHelper pageEventHelper)
        {
            // Throws DocumentAlreadyOpenedException while Document is set, because the helper is
            // attached to the writer only inside the OpenDocument helpers. Passing null removes a
            // helper set earlier.
            this.CheckIfDocumentOpened("Add page event helper before opening.");
            this.PageEventHelper = pageEventHelper;
            return;
        }

        /// <summary>
        /// Returns the underlying PDF document.
        /// </summary>
        /// <returns>PDF Document</returns>
        public Document GetDocument()
        {
            // Throws DocumentNotOpenedException before Open and after Close, since Close drops the
            // Document reference.
            this.CheckIfDocumentNotOpened();
            return (this.Document);
        }

        /// <summary>
        /// Returns the full path of the output file. NOTE: No state checking is performed. This could be null!
        /// </summary>
        /// <returns>Full path</returns>
        public string GetFullPath()
        {
            // The path stays set after Close, so this still returns the last file written until
            // Initialize runs.
            return (this.FullPath);
        }

        /// <summary>
        /// Returns the underlying Paragraph object.
        /// </summary>
        /// <returns>Paragraph</returns>
        public Paragraph GetParagraph()
        {
            // Valid only between StartParagraph and EndParagraph. Content added to the returned
            // object reaches the document when EndParagraph adds it.
            this.CheckIfParagraphNotStarted();
            return (this.Paragraph);
        }

        /// <summary>
        /// Returns the raw data of the document. Call this AFTER the document has been closed or forced closed.
        /// NOTE: No state checking is performed. This will be null if the document wrote to a file stream.
        /// </summary>
        /// <returns>Raw document data</returns>
        public byte[] GetRawData()
        {
            // Close and ForceClose fill RawData only for memory-stream documents. A file-based
            // Close leaves it unchanged, and Initialize resets it to null.
            return (this.RawData);
        }

        /// <summary>
        /// Returns the underlying PDF table.
        /// </summary>
        /// <returns>PDF Table</returns>
        public PdfPTable GetTable()
        {
            // Valid between StartTable and EndTable. Direct changes to the returned table are
            // kept, but RestartTable builds its new table only from CellNumColumns or
            // CellRelativeWidths and TableWidthPercentage.
            this.CheckIfTableNotStarted();
            return (this.Table);
        }

        /// <summary>
        /// Returns the underlying PDF writer.
        /// </summary>
        /// <returns>PDF Writer</returns>
        public PdfWriter GetWriter()
        {
            // The writer exists only while a document is open. Close closes it and drops the
            // reference.
            this.CheckIfDocumentNotOpened();
            return (this.Writer);
        }

        /// <summary>
        /// Opens a file stream for this document.
        /// </summary>
        /// <param name="fullPath">Full path of the file where this document will be written.</param>
        public void Open(string fullPath)
        {
            // Throws if a document is already open. The path is stored before the stream is
            // created and stays after Close, so a later parameterless Open writes to the same file
            // again.
            this.CheckIfDocumentOpened();
            this.FullPath = fullPath;
            // A Document built with no arguments uses iText's default page size and margins.
            this.Document = new Document();
            this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Opens a file stream for this document.
        /// </summary>
        /// <param name="fullPath">Full path of the file where this document will be written.</param>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        public void Open(string fullPath, Rectangle pageSize)
        {
            // Same steps as Open(fullPath), with the given page size for the first and later
            // pages.
            this.CheckIfDocumentOpened();
            this.FullPath = fullPath;
            this.Document = new Document(pageSize);
            this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Opens a file stream for this document.
        /// </summary>
        /// <param name="fullPath">Full path of the file where this document will be written.</param>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void Open(string fullPath, Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // Margins are in points. The page size and margins given here apply from the first
            // page.
            this.CheckIfDocumentOpened();
            this.FullPath = fullPath;
            this.Document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);     
            this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Opens a memory stream for this document.
        /// </summary>
        public void Open()
        {
            // Memory output is chosen only when FullPath is null. After a file-based session
            // FullPath is still set, so set it to null or call Initialize first to get bytes from
            // GetRawData.
            this.CheckIfDocumentOpened();
            this.Document = new Document();
            if (this.FullPath == null)
                this.OpenDocumentMemoryStream();
            else
                this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Opens a memory stream for this document.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        public void Open(Rectangle pageSize)
        {
            // Stream choice follows FullPath, as in Open().
            this.CheckIfDocumentOpened();
            this.Document = new Document(pageSize);
            if (this.FullPath == null)
                this.OpenDocumentMemoryStream();
            else
                this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Opens a memory stream for this document.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void Open(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // Stream choice follows FullPath, as in Open(), with the page size and margins applied
            // from the first page.
            this.CheckIfDocumentOpened();
            this.Document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            if (this.FullPath == null)
                this.OpenDocumentMemoryStream();
            else
                this.OpenDocumentFileStream();
            return;
        }

        /// <summary>
        /// Closes the PDF file stream.
        /// </summary>
        public void Close()
        {
            // A document must be open, and any table or paragraph in progress must have been
            // ended. Otherwise the matching exception is thrown before anything is closed, so the
            // caller can end them and call Close again.
            this.CheckIfDocumentNotOpened();
            this.CheckIfTableNotEnded();
            this.CheckIfParagraphNotEnded();
            // Document is closed first, so the writer still has its stream while the PDF is
            // finished.
            this.Document.Close();
            this.Writer.Close();
            if (this.FileStream != null)
                this.FileStream.Close();
            if (this.MemoryStream != null)
            {
                // The bytes are copied into RawData before the stream is closed. Only Close and
                // ForceClose fill RawData.
                this.RawData = this.MemoryStream.ToArray();
                this.MemoryStream.Close();
            }
            // Dropping Document returns the object to the not-opened state. FullPath,
            // PageEventHelper and all the default properties are kept for the next Open.
            this.Document = null;
            this.FileStream = null;
            this.MemoryStream = null;
            this.Writer = null;
            this.IsOpen = false;
            return;
        }
        
        /// <summary>
        /// Forces open PDF file stream to close.
        /// </summary>
        public void ForceClose()
        {
            // Runs no state checks. An unfinished table or paragraph stays in its field and is
            // never added. With no document open, the first line fails with a
            // NullReferenceException on Document.
            this.Document.Close();
            this.Writer.Close();
            if (this.FileStream != null)
                this.FileStream.Close();
            if (this.MemoryStream != null)
            {
                this.RawData = this.MemoryStream.ToArray();
                this.MemoryStream.Close();
            }
            // Clearing Writer and Document lets Open be called again.
            this.Writer = null;
            this.Document = null;
            this.FileStream = null;
            this.MemoryStream = null;
            this.IsOpen = false;
            return;
        }

        /// <summary>
        /// Adds meta information to the Document.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="author">Author.</param>
        /// <param name="creator">Creator.</param>
        /// <param name="keywords">Keywords.</param>
        public void AddMetaInfo(string title, string subject, string author, string creator, string keywords)
        {
            // Requires an open document. Each of the five values is passed in turn to the matching
            // iText Add method on the Document.
            this.CheckIfDocumentNotOpened();
            this.Document.AddTitle(title);
            this.Document.AddSubject(subject);
            this.Document.AddAuthor(author);
            this.Document.AddCreator(creator);
            this.Document.AddKeywords(keywords);
            return;
        }

        /// <summary>
        /// Sets the page size of the Document.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        public void SetPageSize(Rectangle pageSize)
        {
            // iText applies a new page size from the next page onward, not to the page being
            // written. The NewPage overloads call this just before starting that page.
            this.CheckIfDocumentNotOpened();
            this.Document.SetPageSize(pageSize);
            return;
        }
        
        /// <summary>
        /// Sets the margins of the Document.
        /// </summary>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void SetMargins(float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // Like the page size, new margins take effect on the next page.
            this.CheckIfDocumentNotOpened();
            this.Document.SetMargins(marginLeft, marginRight, marginTop, marginBottom);
            return;
        }
     
        /// <summary>
        /// Sets the page size and margins of the Document.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void SetPageSizeAndMargins(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // Both changes are made before the next page begins. The NewPage overload with size
            // and margins relies on this.
            this.CheckIfDocumentNotOpened();
            this.Document.SetPageSize(pageSize);
            this.Document.SetMargins(marginLeft, marginRight, marginTop, marginBottom);
            return;
        }
      
        /// <summary>
        /// Adds a Paragraph (or any Element) to the PDF document.
        /// </summary>
        /// <param name="element">Element to be added to the PDF file stream.</param>
        public void Add(IElement element)
        {
            // Passes any element straight to the Document with none of the default font, alignment
            // or leading applied.
            this.CheckIfDocumentNotOpened();
            this.Document.Add(element);
            return;
        }
               
        /// <summary>
        /// Adds an image to the PDF file stream.
        /// </summary>
        /// <param name="image">Image.</param>
        public void AddImage(Image image)
        {
            // The image is added at whatever scale it already has.
            this.CheckIfDocumentNotOpened();
            this.Document.Add(image);
            return;
        }

        /// <summary>
        /// Adds an image.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        public void AddImage(string fullPath)
        {
            // Example: with FitWidth and FitHeight both 200, a 400 by 300 image is scaled to 200
            // by 150, because ScaleToFit keeps the aspect ratio. With both at the default -1, the
            // image keeps its own size.
            this.CheckIfDocumentNotOpened();
            Image image;
            // One positive value is enough to choose the scaling path, and then both property
            // values are passed to ScaleToFit as they are.
            if (this.FitWidth > 0 || this.FitHeight > 0)
                image = GetNewImage(fullPath, this.FitWidth, this.FitHeight);
            else
                image = GetNewImage(fullPath);
            this.Document.Add(image);
            return;
        }

        /// <summary>
        /// Adds an image.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="fitWidth">Specified width for the image to fit in.</param>
        /// <param name="fitHeight">Specified height for the image to fit in.</param>
        public void AddImage(string fullPath, float fitWidth, float fitHeight)
        {
            // Ignores FitWidth and FitHeight and always scales into the given box, keeping the
            // aspect ratio.
            this.CheckIfDocumentNotOpened();
            Image image = GetNewImage(fullPath, fitWidth, fitHeight);
            this.Document.Add(image);
            return;
        }

        /// <summary>
        /// Adds an image.
        /// </summary>
        /// <param name="uri">System Uri</param>
        public void AddImage(System.Uri uri)
        {
            // Loads the image from the Uri unscaled. The Uri overloads never read FitWidth or
            // FitHeight.
            this.CheckIfDocumentNotOpened();
            Image image = GetNewImage(uri);
            this.Document.Add(image);
            return;
        }

        /// <summary>
        /// Adds an image.
        /// </summary>
        /// <param name="uri">System Uri</param>
        /// <param name="fitWidth">Specified width for the image to fit in.</param>
        /// <param name="fitHeight">Specified height for the image to fit in.</param>
        public void AddImage(System.Uri uri, float fitWidth, float fitHeight)
        {
            // Same as the path overload with an explicit box, loading from a Uri.
            this.CheckIfDocumentNotOpened();
            Image image = GetNewImage(uri, fitWidth, fitHeight);
            this.Document.Add(image);
            return;
        }

        /// <summary>
        /// Adds a paragraph to the document with the <code>Alignment</code> and <code>Font</code> properties.
        /// </summary>
        /// <param name="text">Text</param>
        public void AddParagraph(string text)
        {
            // All text overloads end in AddParagraph(text, font, alignment), filling in Font or
            // Alignment for whatever they omit.
            this.AddParagraph(text, this.Font, this.Alignment);
            return;
        }

        /// <summary>
        /// Adds a paragraph to the document with the <code>Alignment</code> property 
        /// and the passed in font.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>     
        public void AddParagraph(string text, Font font)
        {
            this.AddParagraph(text, font, this.Alignment);
            return;
        }

        /// <summary>
        /// Adds a paragraph to the document with the <code>Font</code> property 
        /// and the passed in alignment.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="alignment">Alignment</param>  
        public void AddParagraph(string text, int alignment)
        {
            this.AddParagraph(text, this.Font, alignment);
            return;
        }

        /// <summary>
        /// Adds a paragraph to the document with the passed in font and alignment.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>    
        /// <param name="alignment">Alignment</param>    
        public void AddParagraph(string text, Font font, int alignment)
        {
            // Unlike StartParagraph, this needs an open document, because the paragraph is built
            // with the current Leading and added in one step.
            this.CheckIfDocumentNotOpened();
            Paragraph paragraph = GetNewParagraph(text, font, alignment);
            this.Document.Add(paragraph);
            return;
        }

        /// <summary>
        /// Adds a paragraph to the document based on the passed in phrase.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        public void AddParagraph(Phrase phrase)
        {
            // The phrase is added as it is, not wrapped in a Paragraph, so Font, Alignment and
            // Leading are not applied.
            this.CheckIfDocumentNotOpened();
            this.Document.Add(phrase);
            return;
        }

        /// <summary>
        /// Adds a paragraph for each phrase.
        /// </summary>
        /// <param name="phrases">Phrases</param>
        public void AddParagraphs(List<Phrase> phrases)
        {
            // The document check runs once before the loop. Phrases are then added in list order.
            // An empty list adds nothing, and a null list throws NullReferenceException in the
            // foreach.
            this.CheckIfDocumentNotOpened();
            foreach (Phrase phrase in phrases)
                this.Document.Add(phrase);
        }

        /// <summary>
        /// Starts a Paragraph using default Font and Alignment.
        /// </summary>
        public void StartParagraph()
        {
            // No open document is needed, so a paragraph can be built before Open. It reaches the
            // document only at EndParagraph, which does need one. Throws
            // ParagraphAlreadyStartedException if one is in progress. The paragraph starts empty,
            // and its font and alignment apply to later plain-string writes.
            this.CheckIfParagraphStarted();
            this.Paragraph = GetNewParagraph(string.Empty, this.Font, this.Alignment);
            return;
        }

        /// <summary>
        /// Starts a Paragraph using the passed in font and the Alignment.
        /// </summary>
        /// <param name="font">Font</param>
        public void StartParagraph(Font font)
        {
            // Same as StartParagraph, with the given font in place of Font.
            this.CheckIfParagraphStarted();
            this.Paragraph = GetNewParagraph(string.Empty, font, this.Alignment);
            return;
        }

        /// <summary>
        /// Ends and adds a Paragraph to the Document. Erases out Paragraph.
        /// </summary>
        public void EndParagraph()
        {
            // The document check comes first, so a paragraph started before Open stays pending if
            // this is called too early. Clearing Paragraph afterwards lets StartParagraph run
            // again and lets Close pass its paragraph check.
            this.CheckIfDocumentNotOpened();
            this.CheckIfParagraphNotStarted();
            this.Document.Add(this.Paragraph);
            this.Paragraph = null;
            return;
        }

        /// <summary>
        /// Writes to a Paragraph.
        /// </summary>
        /// <param name="text">Text</param>
        public void Write(string text)
        {
            // Plain text takes the paragraph's own font, the one set when it was started.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(text, this.Paragraph.Font));
            return;
        }

        /// <summary>
        /// Writes to a Paragraph.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        public void Write(string text, Font font)
        {
            // The chunk carries its own font, so one paragraph can mix fonts.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(text, font));
            return;
        }

        /// <summary>
        /// Writes text to a Paragraph and a new line.
        /// </summary>
        /// <param name="text">Text</param>
        public void WriteLine(string text)
        {
            // Environment.NewLine is appended so the next write starts on a new line.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(text + Environment.NewLine, this.Paragraph.Font));
            return;
        }

        /// <summary>
        /// Writes text to a Paragraph and a new line.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        public void WriteLine(string text, Font font)
        {
            this.CheckIfParagraphNotStarted();
            // The line break is inside the chunk, so it uses the given font.
            this.Paragraph.Add(GetNewChunk(text + Environment.NewLine, font));
            return;
        }

        /// <summary>
        /// Writes an image to a Paragraph.
        /// </summary>
        /// <param name="image">Image</param>
        public void Write(Image image)
        {
            // The image is wrapped in a Chunk so it flows inline with the paragraph text.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(image, DefaultImageOffset, DefaultImageOffset));
            return;
        }

        /// <summary>
        /// Writes an image to a Paragraph.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="offsetX">Distance in points from where to draw the Image</param>
        /// <param name="offsetY">Distance in points from where to draw the Image</param>
        public void Write(Image image, float offsetX, float offsetY)
        {
            // offsetX and offsetY are passed to the Chunk in points.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(image, offsetX, offsetY));
            return;
        }

        /// <summary>
        /// Writes an image to a Paragraph and a new line.
        /// </summary>
        /// <param name="image">Image</param>
        public void WriteLine(Image image)
        {
            // The newline is added as a separate string after the image chunk, so it takes the
            // paragraph font.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(image, DefaultImageOffset, DefaultImageOffset));
            this.Paragraph.Add(GetNewChunk(Environment.NewLine, this.Paragraph.Font));
            return;
        }

        /// <summary>
        /// Writes an image to a Paragraph and a new line.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="offsetX">Distance in points from where to draw the Image</param>
        /// <param name="offsetY">Distance in points from where to draw the Image</param>
        public void WriteLine(Image image, float offsetX, float offsetY)
        {
            // Same as WriteLine(Image), with the given offsets for the image chunk.
            this.CheckIfParagraphNotStarted();
            this.Paragraph.Add(GetNewChunk(image, offsetX, offsetY));
            this.Paragraph.Add(GetNewChunk(Environment.NewLine, this.Paragraph.Font));
            return;
        }

        /// <summary>
        /// Adds a new page without changing the current page size or margins.
        /// </summary>
        public void NewPage()
        {
            // Ends the current page. The page size and margins in force are kept for the next
            // page.
            this.CheckIfDocumentNotOpened();
            this.Document.NewPage();
            return;
        }

        /// <summary>
        /// Sets the page size to the passed in size and adds a new page.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        public void NewPage(iTextSharp.text.Rectangle pageSize)
        {
            // SetPageSize repeats the open-document check. The size is set before NewPage so the
            // new page gets it.
            this.CheckIfDocumentNotOpened();
            this.SetPageSize(pageSize);
            this.Document.NewPage();
            return;
        }

        /// <summary>
        /// Sets the margins to the passed in measurements and adds a new page.
        /// </summary>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void NewPage(float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            this.CheckIfDocumentNotOpened();
            // Margins are set before NewPage so they apply to the new page.
            this.SetMargins(marginLeft, marginRight, marginTop, marginBottom);
            this.Document.NewPage();
            return;
        }

        /// <summary>
        /// Sets the page size and margins to the passed in values and adds a new page.
        /// </summary>
        /// <param name="pageSize">Default iText page sizes. NOTE: The default for bookmarks and stationary sized pads is landscape page size.</param>
        /// <param name="marginLeft">Left margin in points.</param>
        /// <param name="marginRight">Right margin in points.</param>
        /// <param name="marginTop">Top margin in points.</param>
        /// <param name="marginBottom">Bottom margin in points.</param>
        public void NewPage(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            this.CheckIfDocumentNotOpened();
            // Size and margins are both set before the page break, so the new page starts with
            // both.
            this.SetPageSizeAndMargins(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            this.Document.NewPage();
            return;
        }

        /// <summary>
        /// Adds a Table to the Document.
        /// </summary>
        /// <param name="table">Table</param>
        public void AddTable(PdfPTable table)
        {
            // Adds a table the caller built. It does not touch the Table field, so it can be used
            // while a table started with StartTable is still pending.
            this.CheckIfDocumentNotOpened();
            this.Document.Add(table);
            return;
        }

        /// <summary>
        /// Creates a Table.
        /// </summary>
        /// <param name="numColumns">Number of columns in the Table.</param>
        public void StartTable(int numColumns)
        {
            // Throws TableAlreadyStartedException while a table is pending. No document is needed
            // yet, because the table is added only at EndTable. CellRelativeWidths is cleared, so
            // RestartTable uses this count and not an earlier widths array.
            this.CheckIfTableStarted();
            this.CellNumColumns = numColumns;
            this.CellRelativeWidths = null;
            // WidthPercentage is copied from TableWidthPercentage now, so later changes to the
            // property do not affect this table.
            this.Table = new PdfPTable(numColumns)
            {
                SpacingBefore = DefaultTableSpacing,
                SpacingAfter = DefaultTableSpacing,
                WidthPercentage = this.TableWidthPercentage
            };
            return;
        }

        /// <summary>
        /// Creates a Table.
        /// </summary>
        /// <param name="numColumns">Number of columns in the Table.</param>
        /// <param name="spacingBefore">Spacing in points before the start of the Table.</param>
        /// <param name="spacingAfter">Spacing in points after the end of the Table.</param>
        public void StartTable(int numColumns, float spacingBefore, float spacingAfter)
        {
            // Same as StartTable(numColumns), with the caller's spacing in points in place of
            // DefaultTableSpacing.
            this.CheckIfTableStarted();
            this.CellNumColumns = numColumns;
            this.CellRelativeWidths = null;
            this.Table = new PdfPTable(numColumns)
            {
                SpacingBefore = spacingBefore,
                SpacingAfter = spacingAfter,
                WidthPercentage = this.TableWidthPercentage
            };
            return;
        }

        /// <summary>
        /// Creates a table by the passed in relative percentage widths.
        /// </summary>
        /// <param name="relativeWidths">Array of percentages to set relative widths of the columns.</param>
        public void StartTable(float[] relativeWidths)
        {
            // The column count comes from the array length, and each entry is a relative share of
            // the table width. Example: {1, 2, 1} at 100 percent gives columns of 25, 50 and 25
            // percent. CellNumColumns is not updated here.
            this.CheckIfTableStarted();
            this.CellRelativeWidths = relativeWidths;
            this.Table = new PdfPTable(relativeWidths)
            {
                SpacingBefore = DefaultTableSpacing,
                SpacingAfter = DefaultTableSpacing,
                WidthPercentage = this.TableWidthPercentage
            };
            return;
        }

        /// <summary>
        /// Creates a table by the passed in relative percentage widths.
        /// </summary>
        /// <param name="relativeWidths">Array of percentages to set relative widths of the columns.</param>
        /// <param name="spacingBefore">Spacing in points before the start of the Table.</param>
        /// <param name="spacingAfter">Spacing in points after the end of the Table.</param>
        public void StartTable(float[] relativeWidths, float spacingBefore, float spacingAfter)
        {
            // Same as StartTable(relativeWidths), with the caller's spacing before and after.
            this.CheckIfTableStarted();
            this.CellRelativeWidths = relativeWidths;
            this.Table = new PdfPTable(relativeWidths)
            {
                SpacingBefore = spacingBefore,
                SpacingAfter = spacingAfter,
                WidthPercentage = this.TableWidthPercentage          
            };
            return;
        }
        
        /// <summary>
        /// Restarts a Table using the information in the  current Table.
        /// </summary>
        public void RestartTable()
        {
            // Adds the pending table to the document through EndTable, so an open document is
            // required. It then starts a new table with zero spacing. The width percentage comes
            // from TableWidthPercentage, not from a value set with SetTableWidthPercentage, and
            // spacing set with SetTableSpacing is not carried over.
            this.CheckIfTableNotStarted();
            this.EndTable();
            // Widths win whenever CellRelativeWidths is non-null. Example: after StartTable(new
            // float[] {1, 3}), a restart uses {1, 3} even if SetTableColumnCount has changed
            // CellNumColumns since.
            if (this.CellRelativeWidths != null)
                this.StartTable(this.CellRelativeWidths, 0.0f, 0.0f);  
            else
                this.StartTable(this.CellNumColumns, 0.0f, 0.0f);  
            return;
        }

        /// <summary>
        /// Sets the Table number of columns.
        /// </summary>
        /// <param name="newColCount">new column count</param>
        public void SetTableColumnCount(int newColCount)
        {
            // Stores the count so a later RestartTable uses it. While CellRelativeWidths is set,
            // the widths still decide the restarted table.
            this.CheckIfTableNotStarted();
            this.CellNumColumns = newColCount;
            // iTextSharp.LGPLv2.Core has no ResetColumnCount: a table of equal columns takes over
            // the pending table's rows and settings.
            PdfPTable table = new PdfPTable(newColCount) { SpacingBefore = this.Table.SpacingBefore, SpacingAfter = this.Table.SpacingAfter, WidthPercentage = this.Table.WidthPercentage };
            table.Rows.AddRange(this.Table.Rows);
            this.Table = table;
            return;
        }

        /// <summary>
        /// Sets the relative widths of the columns.
        /// </summary>
        /// <param name="relativeWidths">Array of values for relative widths. Can use zero or non-zero ints.</param>
        public void SetTableWidths(float[] relativeWidths)
        {
            // Stores the array so RestartTable reuses it, and applies it to the current table.
            this.CheckIfTableNotStarted();
            this.CellRelativeWidths = relativeWidths;
            this.Table.SetWidths(relativeWidths);
            return;
        }

        /// <summary>
        /// Sets the table width percentage. 
        /// </summary>
        /// <param name="percentage">Table width percentage.</param>
        public void SetTableWidthPercentage(float percentage)
        {
            // Changes only the current table. The TableWidthPercentage property that new tables
            // copy stays as it was.
            this.CheckIfTableNotStarted();
            this.Table.WidthPercentage = percentage;
            return;
        }

        /// <summary>
        /// Sets the table spacing before and after table.
        /// </summary>
        /// <param name="spacingBefore">Spacing in points before the start of the Table.</param>
        /// <param name="spacingAfter">Spacing in points after the end of the Table.</param>
        public void SetTableSpacing(float spacingBefore, float spacingAfter)
        {
            // Affects only the current table. RestartTable and later StartTable calls set their
            // own spacing.
            this.CheckIfTableNotStarted();
            this.Table.SpacingBefore = spacingBefore;
            this.Table.SpacingAfter = spacingAfter;
            return;
        }

        /// <summary>
        /// Ends a Table and sets it to null.
        /// </summary>
        public void EndTable()
        {
            // Requires an open document and a pending table. Clearing Table afterwards lets
            // StartTable run again and lets Close pass its table check.
            this.CheckIfDocumentNotOpened();
            this.CheckIfTableNotStarted();
            this.Document.Add(this.Table);
            this.Table = null;
            return;
        }

        /// <summary>
        /// Adds a cell to the Table.
        /// </summary>
        /// <param name="cell">Cell</param>
        public void AddCell(PdfPCell cell)
        {
            // The caller's cell is added as it is, with none of the cell defaults applied.
            this.CheckIfTableNotStarted();
            this.Table.AddCell(cell);
            return;
        }

        /// <summary>
        /// Adds a header style type of cell with a text Paragraph to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="useBorder">Use default border or none?</param>
        public void AddHeaderCell(string text, bool useBorder = false)
        {
            // All text header overloads end in the four-argument one, filling in CellFont or
            // CellAlignment. The border stays off unless useBorder is true.
            this.AddHeaderCell(text, this.CellFont, this.CellAlignment, useBorder);
            return;
        }

        /// <summary>
        /// Adds a header style type of cell with a text Paragraph to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="useBorder">Use default border or none?</param>
        public void AddHeaderCell(string text, Font font, bool useBorder = false)
        {
            this.AddHeaderCell(text, font, this.CellAlignment, useBorder);
            return;
        }

        /// <summary>
        /// Adds a header style type of cell with a text Paragraph to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="useBorder">Use default border or none?</param>
        public void AddHeaderCell(string text, int alignment, bool useBorder = false)
        {
            this.AddHeaderCell(text, this.CellFont, alignment, useBorder);
            return;
        }

        /// <summary>
        /// Adds a header style type of cell with a text Paragraph to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="useBorder">Use default border or none?</param>
        public void AddHeaderCell(string text, Font font, int alignment, bool useBorder = false)
        {
            // The alignment argument goes to the paragraph, while the cell itself always gets
            // CellAlignment. The header cell receives the paragraph through AddElement, so iText
            // lays it out in composite mode, where the paragraph's own alignment decides where the
            // text sits.
            this.CheckIfTableNotStarted();
            Paragraph paragraph = GetNewParagraph(text, font, alignment);
            // The span is the table's column count, so each header cell fills a whole row.
            // Example: in a 4-column table the cell spans 4 columns, and the next cell starts a
            // new row.
            PdfPHeaderCell cell = this.GetNewHeaderCell(paragraph, this.CellAlignment, this.Table.NumberOfColumns, useBorder);
            this.Table.AddCell(cell);
            return;
        }

        /// <summary>
        /// Adds a header style type of cell with a text Paragraph to the Table.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        /// <param name="useBorder">Use default border or none?</param>
        public void AddHeaderCell(Phrase phrase, bool useBorder = false)
        {
            this.CheckIfTableNotStarted();
            // Same full-row header as the text overloads, with the caller's phrase as the content
            // and no font applied by this class.
            PdfPHeaderCell cell = this.GetNewHeaderCell(phrase, this.CellAlignment, this.Table.NumberOfColumns, useBorder);
            this.Table.AddCell(cell);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="image">Image</param>
        public void AddImageCell(Image image)
        {
            // Image cell overloads fill in CellAlignment and CellFitImage for whatever they omit,
            // and always use CellColumnSpan for the span.
            this.AddImageCell(image, this.CellAlignment, this.CellFitImage);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="alignment">Alignment</param>
        public void AddImageCell(Image image, int alignment)
        {
            this.AddImageCell(image, alignment, this.CellFitImage);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="fit">Fit</param>
        public void AddImageCell(Image image, bool fit)
        {
            this.AddImageCell(image, this.CellAlignment, fit);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="fit">Fit</param>
        public void AddImageCell(Image image, int alignment, bool fit)
        {
            // Padding comes from CellImagePadding, and background and border from CellColor and
            // CellBorder.
            this.CheckIfTableNotStarted();
            PdfPCell cell = this.GetNewCell(image, alignment, this.CellColumnSpan, fit);
            this.Table.AddCell(cell);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        public void AddImageCell(string fullPath)
        {
            // Path overloads fill in the same defaults and end in the three-argument path
            // overload.
            this.AddImageCell(fullPath, this.CellAlignment, this.CellFitImage);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="alignment">Alignment</param>
        public void AddImageCell(string fullPath, int alignment)
        {
            this.AddImageCell(fullPath, alignment, this.CellFitImage);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="fit">Fit</param>
        public void AddImageCell(string fullPath, bool fit)
        {
            this.AddImageCell(fullPath, this.CellAlignment, fit);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="fit">Fit</param>
        public void AddImageCell(string fullPath, int alignment, bool fit)
        {
            // The image is loaded at its own size, and FitWidth and FitHeight are not read. Only
            // the fit flag decides how the image is sized inside the cell.
            this.CheckIfTableNotStarted();
            Image image = GetNewImage(fullPath);
            PdfPCell cell = GetNewCell(image, alignment, this.CellColumnSpan, fit);
            this.Table.AddCell(cell);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// Ignores the fit image property.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="fitWidth">Specified width for the image to fit in.</param>
        /// <param name="fitHeight">Specified height for the image to fit in.</param>
        public void AddImageCell(string fullPath, float fitWidth, float fitHeight)
        {
            this.AddImageCell(fullPath, fitWidth, fitHeight, this.CellAlignment);
            return;
        }

        /// <summary>
        /// Adds an image cell to the table.
        /// Ignores the fit image property.
        /// </summary>
        /// <param name="fullPath">Full path of the .jpg file.</param>
        /// <param name="fitWidth">Specified width for the image to fit in.</param>
        /// <param name="fitHeight">Specified height for the image to fit in.</param>
        /// <param name="alignment">Alignment</param>
        public void AddImageCell(string fullPath, float fitWidth, float fitHeight, int alignment)
        {
            // The image is scaled into the box first, and the cell's fit flag is false, so the
            // cell keeps that scaled size.
            this.CheckIfTableNotStarted();
            Image image = GetNewImage(fullPath, fitWidth, fitHeight);
            PdfPCell cell = GetNewCell(image, alignment, this.CellColumnSpan, false);
            this.Table.AddCell(cell);
            return;
        }
        
        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        public void AddTextCell(string text)
        {
            // Text cell overloads fill in CellFont, CellAlignment and CellColumnSpan for whatever
            // they omit and end in the four-argument one.
            this.AddTextCell(text, this.CellFont, this.CellAlignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        public void AddTextCell(string text, Font font)
        {
            this.AddTextCell(text, font, this.CellAlignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="alignment">Alignment</param>
        public void AddTextCell(string text, int alignment)
        {
            this.AddTextCell(text, this.CellFont, alignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="alignment">Alignment</param>
        public void AddTextCell(string text, Font font, int alignment)
        {
            this.AddTextCell(text, font, alignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="columnSpan">Column span</param>
        public void AddTextCell(string text, Font font, int alignment, int columnSpan)
        {
            // The text becomes a Phrase with the current Leading, then a text-mode cell whose
            // HorizontalAlignment places it.
            this.CheckIfTableNotStarted();
            Phrase phrase = this.GetNewPhrase(text, font);
            PdfPCell cell = this.GetNewCell(phrase, alignment, columnSpan);
            this.Table.AddCell(cell);
            return;
        }
      
        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        public void AddTextCell(Phrase phrase)
        {
            // Phrase overloads use the caller's phrase as it is, so CellFont is not applied.
            this.AddTextCell(phrase, this.CellAlignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        /// <param name="alignment">Alignment</param>
        public void AddTextCell(Phrase phrase, int alignment)
        {
            this.AddTextCell(phrase, alignment, this.CellColumnSpan);
            return;
        }

        /// <summary>
        /// Adds a text cell to the Table.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        /// <param name="alignment">Alignment</param>
        /// <param name="columnSpan">Column span</param>
        public void AddTextCell(Phrase phrase, int alignment, int columnSpan)
        {
            // Background, border and padding come from CellColor, CellBorder and CellTextPadding,
            // as in the string overload.
            this.CheckIfTableNotStarted();
            PdfPCell cell = this.GetNewCell(phrase, alignment, columnSpan);
            this.Table.AddCell(cell);
            return;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks if the Document is opened.
        /// </summary>
        /// <param name="message">Message to append.</param>
        private void CheckIfDocumentOpened(string message = "")
        {
            // Guard for calls that must come before Open. The message argument is appended after
            // the fixed text.
            if (this.Document != null)
                throw (new DocumentAlreadyOpenedException("Document already opened. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Document is not opened.
        /// </summary>
        /// <param name="message">Message to append.</param>
        private void CheckIfDocumentNotOpened(string message = "")
        {
            // Guard for calls that need an open document. It tests Document, not IsOpen.
            if (this.Document == null)
                throw (new DocumentNotOpenedException("Document not opened. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Paragraph has been started (i.e. not null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfParagraphStarted(string message = "")
        {
            // Guard used by StartParagraph so a pending paragraph is not replaced and lost.
            if (this.Paragraph != null)
                throw (new ParagraphAlreadyStartedException("Paragraph already started. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Paragraph has not been started (i.e. it is null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfParagraphNotStarted(string message = "")
        {
            // Guard for Write, WriteLine, GetParagraph and EndParagraph.
            if (this.Paragraph == null)
                throw (new ParagraphNotStartedException("Paragraph not started. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Paragraph has not ended (i.e. it is not null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfParagraphNotEnded(string message = "")
        {
            // Same test as CheckIfParagraphStarted, with a different exception. Close uses it so a
            // pending paragraph is reported instead of dropped.
            if (this.Paragraph != null)
                throw (new ParagraphNotEndedException("Paragraph started but not ended. " + message));
            return;
        }
      
        /// <summary>
        /// Checks if the Table has been started (i.e. it is not null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfTableStarted(string message = "")
        {
            // Guard used by StartTable so a pending table is not replaced and lost.
            if (this.Table != null)
                throw (new TableAlreadyStartedException("Table already started. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Table has not been started (i.e. it is null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfTableNotStarted(string message = "")
        {
            // Guard for every call that reads or changes the pending table.
            if (this.Table == null)
                throw (new TableNotStartedException("Table not started. " + message));
            return;
        }

        /// <summary>
        /// Checks if the Table has not ended (i.e. it is not null).
        /// </summary>
        /// <param name="message">Mesage to append</param>
        private void CheckIfTableNotEnded(string message = "")
        {
            // Close uses this so a table that was never ended is reported instead of being left
            // out of the output.
            if (this.Table != null)
                throw (new TableNotEndedException("Table started but not ended. " + message));
            return;
        }
        
        /// <summary>
        /// Returns a new Cell with the given state consisting of the property values.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="alignment">Element alignment</param>
        /// <param name="columnSpan">Column span</param>
        /// <param name="fit">Fit image to size</param>
        /// <returns>Cell</returns>
        private PdfPCell GetNewCell(Image image, int alignment, int columnSpan, bool fit)
        {
            // fit is passed to the PdfPCell constructor. Everything else comes from the cell
            // properties, with padding from CellImagePadding.
            return(new PdfPCell(image, fit)
            {
                BackgroundColor = this.CellColor,
                Border = this.CellBorder,
                Colspan = columnSpan,
                HorizontalAlignment = alignment,
                PaddingLeft = this.CellImagePadding.PaddingLeft,
                PaddingRight = this.CellImagePadding.PaddingRight,
                PaddingTop = this.CellImagePadding.PaddingTop,
                PaddingBottom = this.CellImagePadding.PaddingBottom     
            });
        }

        /// <summary>
        /// Returns a new Cell with the given state consisting of the property values.
        /// </summary>
        /// <param name="phrase">Phrase</param>
        /// <param name="alignment">Element alignment</param>
        /// <param name="columnSpan">Column span</param>
        /// <returns>Cell</returns>
        private PdfPCell GetNewCell(Phrase phrase, int alignment, int columnSpan)
        {
            // Text-mode cell: the phrase goes to the constructor, so the cell's
            // HorizontalAlignment applies to it. Padding comes from CellTextPadding.
            return (new PdfPCell(phrase)
            {
                BackgroundColor = this.CellColor,
                Border = this.CellBorder,
                Colspan = columnSpan,
                HorizontalAlignment = alignment,
                PaddingLeft = this.CellTextPadding.PaddingLeft,
                PaddingRight = this.CellTextPadding.PaddingRight,
                PaddingTop = this.CellTextPadding.PaddingTop,
                PaddingBottom = this.CellTextPadding.PaddingBottom
            });
        }

        /// <summary>
        /// Returns a new Header Cell with the given state consisting of the property values.
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="alignment">Element alignment</param>
        /// <param name="columnSpan">Column span</param>
        /// <param name="useBorder">Use default border or not</param>
        /// <returns>PdfPHeaderCell Cell</returns>
        private PdfPHeaderCell GetNewHeaderCell(IElement element, int alignment, int columnSpan, bool useBorder)
        {
            // With useBorder false the border is 0, drawing no lines. With true it uses
            // CellBorder, which Initialize sets to PdfPCell.BOX for all four sides.
            int border = (useBorder) ? (this.CellBorder) : 0;
            PdfPHeaderCell cell = new PdfPHeaderCell()
            {
                BackgroundColor = this.CellColor,
                Border = border,
                Colspan = columnSpan,
                HorizontalAlignment = alignment,
                PaddingLeft = this.CellTextPadding.PaddingLeft,
                PaddingRight = this.CellTextPadding.PaddingRight,
                PaddingTop = this.CellTextPadding.PaddingTop,
                PaddingBottom = this.CellTextPadding.PaddingBottom
            };
            // Adding the element after construction puts the cell in composite mode, where the
            // element keeps its own font and alignment.
            cell.AddElement(element);
            return (cell);
        }

        /// <summary>
        /// Returns a new chunk.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <returns>iTextSharp Chunk</returns>
        private static Chunk GetNewChunk(string text, Font font)
        {
            // The chunk keeps this font whatever the font of the paragraph it joins.
            return (new Chunk(text, font));
        }

        /// <summary>
        /// Returns a new chunk.
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="offsetX">Distance in points from where to draw the Image</param>
        /// <param name="offsetY">Distance in points from where to draw the Image</param>
        /// <returns>iTextSharp Chunk</returns>
        private static Chunk GetNewChunk(Image image, float offsetX, float offsetY)
        {
            return (new Chunk(image, offsetX, offsetY));
        }

        /// <summary>
        /// Returns a new image.
        /// </summary>
        /// <param name="fullpath">Full path of the .jpg file.</param>
        /// <returns>iTextSharp Image</returns>
        private static Image GetNewImage(string fullpath)
        {
            // Image.GetInstance throws if the file cannot be read or its format is not supported.
            // Nothing catches it here, and the calling Add methods have added nothing yet when it
            // throws.
            return (Image.GetInstance(fullpath));
        }

        /// <summary>
        /// Returns a new image.
        /// </summary>
        /// <param name="fullpath">Full path of the .jpg file.</param>
        /// <param name="fitWidth">New width to fit to the image.</param>
        /// <param name="fitHeight">New height to fit to the image.</param>
        /// <returns>iTextSharp Image</returns>
        private static Image GetNewImage(string fullpath, float fitWidth, float fitHeight)
        {
            Image image = Image.GetInstance(fullpath);
            // ScaleToFit keeps the aspect ratio, so the image ends up as large as fits in the box
            // without distortion.
            image.ScaleToFit(fitWidth, fitHeight);
            return (image);
        }
        
        /// <summary>
        /// Returns a new image.
        /// </summary>
        /// <param name="uri">System Uri.</param>
        /// <returns>iTextSharp Image</returns>
        private static Image GetNewImage(System.Uri uri)
        {
            // iText reads the image from the Uri itself. As with files, a failure throws before
            // anything is added.
            return (Image.GetInstance(uri));
        }

        /// <summary>
        /// Returns a new image.
        /// </summary>
        /// <param name="uri">System Uri.</param>
        /// <param name="fitWidth">New width to fit to the image.</param>
        /// <param name="fitHeight">New height to fit to the image.</param>
        /// <returns>iTextSharp Image</returns>
        private static Image GetNewImage(System.Uri uri, float fitWidth, float fitHeight)
        {
            Image image = Image.GetInstance(uri);
            image.ScaleToFit(fitWidth, fitHeight);
            return (image);
        }
        
        /// <summary>
        /// Returns a new Paragraph with the given state consisting of the property values.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <param name="alignment">Alignment</param>
        /// <returns>Paragraph</returns>
        private Paragraph GetNewParagraph(string text, Font font, int alignment)
        {
            // Every paragraph built here takes the current Leading. StartParagraph passes empty
            // text, so its content comes later from the Write methods.
            return (new Paragraph(this.Leading, text, font) { Alignment = alignment });
        }

        /// <summary>
        /// Returns a new Phrase with the given state consisting of the property values.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="font">Font</param>
        /// <returns>Phrase</returns>
        private Phrase GetNewPhrase(string text, Font font)
        {
            // Used for text cells, with the same Leading as paragraphs.
            return (new Phrase(this.Leading, text, font));
        }

        /// <summary>
        /// Opens a file stream for writing and sets the Document, IsOpen, and Writer properties.
        /// </summary>
        private void OpenDocumentFileStream()
        {
            // FileMode.Create makes a new file or empties an existing one, and FileShare.None
            // keeps other handles from opening it until the stream is closed. A bad path throws
            // here after the calling Open has already assigned Document, so Document stays set
            // until Initialize is called.
            this.FileStream = new FileStream(this.FullPath, FileMode.Create, FileAccess.Write, FileShare.None);
            // The writer is bound to the Document before Document.Open, so the document has an
            // output when it opens.
            this.Writer = PdfWriter.GetInstance(this.Document, this.FileStream);
            // The page event helper is attached before Open so it receives events from the first
            // page.
            if (this.PageEventHelper != null)
                this.Writer.PageEvent = this.PageEventHelper;
            this.Document.Open();
            // IsOpen is set last, only after Open has succeeded.
            this.IsOpen = true;
            return;
        }

        /// <summary>
        /// Opens a memory stream for writing and sets the Document, IsOpen, and Writer properties.
        /// </summary>
        private void OpenDocumentMemoryStream()
        {
            // Same steps as the file version. The MemoryStream holds the bytes until Close or
            // ForceClose copies them into RawData.
            this.MemoryStream = new MemoryStream();
            this.Writer = PdfWriter.GetInstance(this.Document, this.MemoryStream);
            if (this.PageEventHelper != null)
                this.Writer.PageEvent = this.PageEventHelper;
            this.Document.Open();
            this.IsOpen = true;
            return;
        }

        #endregion
    }
}
