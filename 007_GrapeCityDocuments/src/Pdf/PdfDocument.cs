using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;
using System.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Recognition.TextMap;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a PDF document.
    /// </summary>
    internal class PdfDocument : IDocProvider
    {
        internal GrapeCity.Documents.Pdf.Graphics.ResourceDictionary EmptyResourceDictionary;
        internal bool IncrementalUpdate;
        internal NamedDestinations NamedDestionationsInt;
        internal DocumentCatalogDestsEntry Dests;


        internal NameDictionary Names;
        internal int DocID;

        internal GrapeCity.Documents.Text.IFontCollection _fontCollection;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ThreadStatic]
        public static Log.Log ParserLog;

        internal const int c_ValidDocID = 2147483647;
        const bool c_DefWriteComments = false;

        ///<summary>
        ///The PDF standard version this document conforms to (supported values are "1.0" through "1.9").
        ///</summary>
        ///<remarks>
        ///Defaults to the highest version among those supported by GrapeCity.Documents.Pdf
        ///features used in the document.
        ///</remarks>
        public string PdfVersion
        {
            // An explicit or loaded version always wins. Only when none is set is the version
            // derived from PDF/A conformance and features used.
            get { return _pdfVersion ?? GetPdfVersion(ConformanceLevel); }
            set
            {
                // A null or empty value drops the explicit version, so the getter goes back to
                // deriving it from ConformanceLevel and the minimum version.
                if (string.IsNullOrEmpty(value))
                {
                    _pdfVersion = null;
                    return;
                }
                // Accepts exactly three characters: a major digit of 1 or 2, a dot, then any
                // digit. "2.0" passes although the message lists only 1.0 to 1.9.
                if (value.Length != 3 || value[0] != '1' && value[0] != '2' || value[1] != '.' || !char.IsDigit(value[2]))
                    throw new Exception(string.Format("Invalid PdfVersion format (supported values are '1.0' through '1.9': {0}", value));
                _pdfVersion = value;
            }
        }


        internal void SetMinPdfVersion(string ver)
        {
            // Encodes "major.minor" as ten times the major digit plus the minor digit, but always
            // assumes a major of 1. For example, "1.7" gives 10 + 7 = 17, and "2.0" also gives 10.
            // Only the third character is read, so ver must be at least three characters long.
            int ver2 = (10 + ver[2] - '0');
            // Keeps the highest version requested so far; a lower request never lowers it.
            if (ver2 > _minVersion)
                _minVersion = ver2;
        }

        /// <summary>
        /// 10 stands for "1.0", the lowest value, so any SetMinPdfVersion call can raise it.
        /// </summary>
        int _minVersion = 10;
        internal readonly List<GrapeCity.Documents.Pdf.OutputIntent> OutputIntents = new List<OutputIntent>();
        internal GrapeCity.Documents.Pdf.Text.ISystemFontProvider SystemFontProvider
        {
            get { return _systemFontProvider; }
            set { _systemFontProvider = value; }
        }

        #region PdfVersion helper methods
        /// <summary>
        /// PDF/A-1 needs at least 1.4, and PDF/A-2 and -3 need at least 1.7; otherwise the floor is
        /// 1.3. The result is then raised to _minVersion if that is higher. For example, PdfA2b
        /// with _minVersion 15 gives 17, which is returned as "1.7".
        /// </summary>
        string GetPdfVersion(PdfAConformanceLevel conformanceLevel)
        {
            int ver;
            switch (conformanceLevel)
            {
                case PdfAConformanceLevel.PdfA1a: case PdfAConformanceLevel.PdfA1b: ver = 14; break;
                case PdfAConformanceLevel.PdfA2a: case PdfAConformanceLevel.PdfA2b: case PdfAConformanceLevel.PdfA2u:
                case PdfAConformanceLevel.PdfA3a: case PdfAConformanceLevel.PdfA3b: case PdfAConformanceLevel.PdfA3u: ver = 17; break;
                default: ver = 13; break;
            }
            if (ver < _minVersion)
                ver = _minVersion;
            // Splits the encoded number back into digits. For example, 17 / 10 = 1 and 17 % 10 =
            // 7, giving "1.7".
            return string.Format("{0}.{1}", ver / 10, ver % 10);
        }
        #endregion PdfVersion helper methods



        #region Help code examples

        /// <summary>
        /// Returns text contained in all pages of the document.
        /// </summary>
        /// <returns>Document text.</returns>	
        /// <remarks>
        /// Note that some characters (e.g. "fi" ligature) are represented by two or more characters in the returned string.
        /// </remarks>
        public string GetText()
        {
            // Pages are joined with no separator of their own; whatever each page returns is
            // appended in order.
            var sb = new StringBuilder();
            for (int i = 0; i < _pages.Count; i++)
                sb.Append(_pages[i].GetText(true));
            return sb.ToString();
        }

        #endregion Help code examples

        /// <summary>
        /// Gets or sets the provider of CMaps.
        /// </summary>
        public static ICMapProvider CMapProvider { get; set; }
        static readonly SizeF c_DefPaperSize = new SizeF(612, 792); //Letter size
        const bool c_DefLandscape = false;



        ///<summary>
        /// Clears all loaded or set document properties.
        /// </summary>
        public void Clear()
        {
            // A fresh GUID becomes both the permanent and the changing ID, so a new document
            // starts with the two parts equal.
            _fileID = new FileID();
            var guid = System.Guid.NewGuid();
            _fileID.PermanentID = guid.ToByteArray();
            _fileID.ChangingID = _fileID.PermanentID;
            _unknownProps = null;
            _imageOptions.Reset();
            _documentInfo = new DocumentInfo();
            _security.Reset();
            _viewerPreferences.Reset();
            _metadata = new Metadata();
            _acroForm.Reset();
            // With Parser null, the lazy getters stop trying to parse from the old catalog.
            Parser = null;
            _documentCatalog = null;
            // These flags are reset so that the next load parses its own catalog lazily.
            _namesParsed = false;
            _destsParsed = false;
            _structTreeRootParsed = false;
            Dests = null;
            _structTreeRoot.Clear();
            _markInfo.Reset();
            _associatedFiles = null;
            _pages.Clear();
            _outlines.Clear();
            // The Clear call is wrapped in BeginUpdate and EndUpdate, and Changed is then reset,
            // so that clearing counts as a pristine state and not as a user change.
            NamedDestionationsInt.BeginUpdate();
            NamedDestionationsInt.Clear();
            NamedDestionationsInt.EndUpdate();
            NamedDestionationsInt.Changed = false;
            OutputIntents.Clear();
            Names.Clear();
            PageLabelingRangesInt.Clear();
            ArticleThreadsInt.Clear();
            // Resets to the 1.0 floor, together with clearing the explicit version.
            _minVersion = 10;
            _pdfVersion = null;
        }

        ImageOptions _imageOptions;
        DocumentInfo _documentInfo;
        GrapeCity.Documents.Pdf.Security.Security _security;
        Metadata _metadata;
        ViewerPreferences _viewerPreferences;
        PageCollection _pages;
        RootOutlineNodeCollection _outlines;
        GrapeCity.Documents.Pdf.AcroForms.AcroForm _acroForm;
        internal PageLabelingRanges PageLabelingRangesInt;
        internal Articles.ArticleThreads ArticleThreadsInt;
        GrapeCity.Documents.Pdf.Actions.IAction _openAction;
        GrapeCity.Documents.Pdf.Structure.StructTreeRoot _structTreeRoot;
        GrapeCity.Documents.Pdf.Structure.MarkInfo _markInfo;
        bool _writeComments;
        FileID _fileID;

        string _pdfVersion;
        bool _useSingleWriteOperationWhenCopyStreams;
        bool _writeNamedDestinationsToNames;
        PdfLang _lang;
        AssociatedFiles _associatedFiles;

        /// <summary>
        /// Gets the document's page labeling ranges returned as a <see cref="System.Collections.Generic.IDictionary{TKey,TValue}">IDictionary</see>&lt;int, <see cref="PageLabelingRange">PageLabelingRange</see>&gt;.
        /// </summary>
        public IDictionary<int, PageLabelingRange> PageLabelingRanges
        {
            get { return PageLabelingRangesInt.Items; }
        }


        /// <summary>
        /// Gets the collection of article threads to be added to the document as a (1-based) <see cref="System.Collections.Generic.IList{T}">IList</see>&lt;<see cref="GrapeCity.Documents.Pdf.Articles.ArticleThread">ArticleThread</see>&gt;.
        /// </summary>
        public IList<Articles.ArticleThread> ArticleThreads
        {
            get { return ArticleThreadsInt.Items; }
        }

        /// <summary>
        /// Provides an option to specify custom fonts.
        /// </summary>
        public IFontCollection FontCollection
        {
            get
            {
                return _fontCollection;
            }

            set
            {
                _fontCollection = value;
            }
        }

        /// <summary>
        /// Gets the files associated with the document.
        /// </summary>
        public AssociatedFiles AssociatedFiles
        {
            // Created lazily on first access, so this getter never returns null.
            get { return _associatedFiles ?? (_associatedFiles = new AssociatedFiles()); }
        }

        /// <summary>
        /// Gets the document's outline hierarchy.
        /// </summary>
        public OutlineNodeCollection Outlines
        {
            get { return _outlines; }
        }

        /// <summary>
        /// Gets the document's named destinations.
        /// </summary>
        public IDictionary<string, Destination> NamedDestinations
        {
            // On a loaded document, Dests and Names are parsed on first access. Both are needed
            // because named destinations can come from either place.
            get
            {
                if (Parser != null)
                {
                    ParseDests(this);
                    ParseNames(this);
                }
                return NamedDestionationsInt;
            }
        }

        /// <summary>
        /// Gets embedded files param-dictionary of <see cref="FileSpecification">FileSpecification</see>.
        /// </summary>
        public IDictionary<string, GrapeCity.Documents.Pdf.FileSpecification> EmbeddedFiles
        {
            get
            {
                // Only parses when a document has been loaded. An empty entry is then created on
                // demand, so the result is never null.
                if (Parser != null)
                    ParseNames(this);
                if (Names.EmbeddedFiles == null)
                    Names.EmbeddedFiles = new EmbeddedFilesEntry(this);
                return Names.EmbeddedFiles.Items;
            }
        }

        /// <summary>
        /// Gets or sets the document catalog metadata. May point to <c>null</c> if no metadata is present.
        /// </summary>
        public Metadata Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Gets the PDF form represented by this AcroForm.
        /// </summary>
        public GrapeCity.Documents.Pdf.AcroForms.AcroForm AcroForm
        {
            get { return _acroForm; }
        }

        //for backward compatibility
        /// <summary>
        /// Makes this document PDF/A compliant.
        /// </summary>
        [Obsolete("Use ConformanceLevel")]
        public bool PdfACompliant
        {
            get { return ConformanceLevel != PdfAConformanceLevel.None; }
            // False maps to None and true maps to PdfA1b. Reading back any PDF/A level gives true.
            set { ConformanceLevel = value ? PdfAConformanceLevel.PdfA1b : PdfAConformanceLevel.None; }
        }

        /// <summary>
        /// Gets the options for raster image manipulation.
        /// </summary>
        public ImageOptions ImageOptions
        {
            get { return _imageOptions; }
        }

        /// <summary>
        /// Gets or sets the document information.
        /// </summary>
        public DocumentInfo DocumentInfo
        {
            get { return _documentInfo; }
            set { _documentInfo = value; }
        }

        /// <summary>
        /// Gets logical structure of the document. Missing for untagged PDF documents.
        /// </summary>
        public GrapeCity.Documents.Pdf.Structure.StructTreeRoot StructTreeRoot
        {
            get
            {
                if (Parser != null)
                    ParseStructTreeRoot(this);
                return _structTreeRoot;
            }
        }

        /// <summary>
        /// Gets the tagged PDF-specific document-level information about the structure and content of logical structure types.
        /// </summary>
        public GrapeCity.Documents.Pdf.Structure.MarkInfo MarkInfo
        {
            get { return _markInfo; }
        }

        /// <summary>
        /// The destination to be displayed or action to be performed when the document is opened.
        /// </summary>
        public GrapeCity.Documents.Pdf.Actions.IAction OpenAction
        {
            get { return _openAction; }
            set { _openAction = value; }
        }

        /// <summary>
        /// Gets viewer preferences. 
        /// </summary>
        public ViewerPreferences ViewerPreferences
        {
            get { return _viewerPreferences; }
        }

        /// <summary>
        /// Gets document security settings.
        /// </summary>
        public GrapeCity.Documents.Pdf.Security.Security Security
        {
            get { return _security; }
        }

        /// <summary>
        /// Gets or sets the document ID to identify both original and updated versions of the document. 
        /// </summary>
        public FileID FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        /// <summary>
        /// Gets or sets the conformance level for the resulting pdf document.
        /// </summary>
        public PdfAConformanceLevel ConformanceLevel
        {
            get
            {
                // Without metadata the level is None. Setting a level creates metadata if needed,
                // because the level is stored there.
                if (_metadata == null)
                    return PdfAConformanceLevel.None;
                return _metadata.PdfA;
            }
            set
            {
                if (_metadata == null)
                    _metadata = new Metadata();
                _metadata.PdfA = value;
            }
        }

        /// <summary>
        /// Determines whether comments should be written when saving the document.
        /// </summary>
        public bool WriteComments
        {
            get { return _writeComments; }
            set { _writeComments = value; }
        }

        /// <summary>
        /// Gets the pages in this document.
        /// </summary>
        public PageCollection Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Gets or sets the natural language of the document.
        /// </summary>
        public PdfLang Lang
        {
            get { return _lang; }
            set { _lang = value; }
        }

        /// <summary>
        /// Loads the document from the given stream.
        /// </summary>
        /// <param name="stream">The stream to load the document from.</param>
        /// <param name="password">Password required to access the document.</param>
        public void Load(Stream stream, byte[] password)
        {
            Load(stream, PdfPassword.Create(password));
        }

        /// <summary>
        /// Loads the document from the given stream.
        /// </summary>
        /// <param name="stream">The stream to load the document from.</param>
        /// <param name="password">Password required to access the document.</param>
        public void Load(Stream stream, string password = null)
        {
            Load(stream, PdfPassword.Create(password));
        }



        internal bool IsLoaded()
        {
            return Parser != null;
        }



        internal void Load(Stream stream, PdfPassword password)
        {
            try
            {
                // The previous state is wiped first, so a load never merges with earlier content.
                // Clear also sets Parser to null, and the new parser replaces it right after.
                Clear();
                Parser = new PdfParser(this, stream);
                Spec.IPdfDictHolder documentCatalog;
                Spec.IPdfDictHolder trailer;
                Spec.IPdfDictHolder pages;
                // The parser's header version is written into _pdfVersion here.
                // ReadDocumentCatalog may overwrite it later with the catalog's Version entry.
                Parser.ReadStructure(password, out trailer, out documentCatalog, out pages, out _linearized, out _pdfVersion);
                if (documentCatalog != null)
                    _documentInfo = DocumentInfo.Parser.Instance.Parse<DocumentInfo>(Parser, documentCatalog);
                else
                    _documentInfo = null;
                // Pages, forms, outlines and the rest are read while Parser is set. Dests, Names
                // and StructTreeRoot are left unparsed and are read lazily on first access.
                ReadDocumentCatalog(trailer, pages);
                int cntUncached = 0;
                // Any reference lists still present after reading count as unresolved. They are
                // counted for the log and then dropped.
                foreach (var e in Parser.Objects)
                {
                    if (e.References != null && e.References.Count > 0)
                        cntUncached++;
                    e.References = null;
                }
                if (cntUncached > 0)
                    ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, $"{cntUncached} references are not resolved."));
                // Callbacks registered during parsing run only after the whole structure has been
                // read.
                foreach (var stuff in Parser.ParsingFinishedCallbacks)
                    stuff(Parser);
            }
            catch (PdfException pdfEx)
            {
                if (ParserLog != null)
                {
                    ParserLog.AddItem(new LogEntryException(pdfEx));
                    // The operations in progress at the moment of failure are attached to the
                    // exception, to give it context.
                    if (ParserLog.OperationStack.Count > 0)
                        pdfEx.Operations = ParserLog.OperationStack.ToArray();
                }
                throw;
            }
            catch (Exception ex)
            {
                // Any non-PDF exception is wrapped so that callers only ever see PdfException from
                // a load.
                var pdfEx = new PdfException(string.Format(Localization.Strings.Parser_UnexpectedException, ex.Message), ex);
                if (ParserLog != null)
                {
                    ParserLog.AddItem(new LogEntryException(pdfEx));
                    if (ParserLog.OperationStack.Count > 0)
                        pdfEx.Operations = ParserLog.OperationStack.ToArray();
                }
                throw pdfEx;
            }
            finally
            {
                // The callbacks are cleared even on failure, so a later load never re-runs them.
                // Parser is null when the PdfParser constructor threw; the original error stands.
                Parser?.ParsingFinishedCallbacks.Clear();
            }
        }

        /// <summary>
        /// Determines whether to write stream objects using a single write operation.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseSingleWriteOperationWithStreams
        {
            get { return _useSingleWriteOperationWhenCopyStreams; }
            set { _useSingleWriteOperationWhenCopyStreams = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool WriteNamedDestinationsToNames
        {
            get { return _writeNamedDestinationsToNames; }
            set { _writeNamedDestinationsToNames = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string FloatFormat { get; set; } = "0.######";

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Stream GetStreamObjectData(int objID)
        {
            // Returns null when there is no loaded document, when the object is missing, or when
            // the object is not a stream. Only generation 0 is looked up.
            if (Parser == null)
                return null;
            var x = Parser.Objects.Get(new PdfObjID(objID, 0));
            if (x == null)
                return null;
            Spec.PdfStreamObject s = x.ReadPdfObject(Parser) as Spec.PdfStreamObject;
            if (s == null)
                return null;
            // The stream's Type selects how it is decrypted. Metadata and embedded-file streams
            // can be encrypted differently from other streams.
            var streamType = GrapeCity.Documents.Pdf.Security.EncryptionStreamType.Default;
            string sType;
            if (s.Value.TryGetName("Type", out sType, true))
            {
                if (sType == "Metadata")
                    streamType = GrapeCity.Documents.Pdf.Security.EncryptionStreamType.Metadata;
                else if (sType == "EmbeddedFile")
                    streamType = GrapeCity.Documents.Pdf.Security.EncryptionStreamType.EmbeddedFile;
            }
            return Parser.GetObjectStream(s, streamType);
        }

        /// <summary>
        /// Finds all occurrences of the specified text in the given range of pages.
        /// </summary>
        /// <param name="findTextParams">The search parameters.</param>
        /// <param name="searchRange">The pages to search; all pages if <c>null</c>.</param>
        /// <returns>The list of found positions.</returns>
        public IList<FoundPosition> FindText(FindTextParams findTextParams, OutputRange searchRange = null)
        {
            if (searchRange == null)
                searchRange = OutputRange.All;
            var result = new List<FoundPosition>();
            // Page numbers in the range are 1-based and are bounded by the page count. They are
            // converted to 0-based indexes below.
            var pageNumbers = searchRange.GetEnumerator(1, Pages.Count);
            while (pageNumbers.MoveNext())
            {
                int pageIndex = pageNumbers.Current - 1;
                var map = Recognition.TextMap.Map.Build(Pages[pageIndex], findTextParams.DpiX, findTextParams.DpiY, findTextParams.IgnoreErrors);
                // Pages whose text map cannot be built add nothing to the result.
                if (map != null)
                    map.FindText(findTextParams, p_ =>
                    {
                        // The page index is stamped on each match here, because the map finds
                        // matches without knowing which page it belongs to.
                        p_.PageIndex = pageIndex;
                        result.Add(p_);
                    });
            }
            return result;
        }


        /// <summary>
        /// Gets text for a font. Returns an object that maps the unicode code point to the text found in the document. 
        /// As an optimization that helps in case font has a contiguous range of code points, 
        /// the object doesnot have an entry for every code point that maps to an empty string. 
        /// The default value for such entry is empty string. 
        /// The returned object is NOT thread safe and should not be accessed concurrently from multiple threads without synchronization.</summary>
        /// <param name="font">The font to find text for.</param>
        internal Dictionary<uint, string> GetFontText(GrapeCity.Documents.Pdf.Text.Font font)
        {
            var result = new Dictionary<uint, string>();
            foreach (var page in Pages)
            {
                // Content streams are parsed only for pages whose resources use the font.
                // Annotations are always asked, and they add their own text into the same
                // dictionary.
                if (page.ResourceDictionary != null && page.ResourceDictionary.IsFontUsed(font))
                    using (var stream = page.GetStream())
                        FontTextBuilder.GetFontText(this, stream, page.ResourceDictionary, font, result);
                foreach (var ann in page.Annotations)
                    ann.GetFontText(font, result);
            }
            return result;
        }

        /// <summary>
        /// Gets a distinct collection of fonts used in pages or in annotation appearances.
        /// </summary>
        public ICollection<GrapeCity.Documents.Pdf.Text.Font> GetFonts()
        {
            // A HashSet keeps a font that is used on several pages only once.
            var result = new HashSet<GrapeCity.Documents.Pdf.Text.Font>();
            foreach (var page in Pages)
            {
                // Pages may have no resource dictionary; in that case only their annotations are
                // checked.
                if (page.ResourceDictionary != null)
                    page.ResourceDictionary.GetFonts(result);
                foreach (var ann in page.Annotations)
                    ann.GetFonts(result);
            }
            return result;
        }

        bool _linearized;
        public bool Linearized
        {
            get { return _linearized; }
        }

        #region Private

        #region internal private
        #region Reading
        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>() {
            "Type",
            "Version",
            "PageLayout",
            "PageMode",
            "ViewerPreferences",
            "AcroForm",
            "Pages",
            "Outlines",
            "OpenAction",
            "Metadata",
            "Dests",
            "Names",
            "OutputIntents",
            "StructTreeRoot",
            "MarkInfo",
            "Lang",
            "AF",
            "PageLabels",
            "Threads",
            "Perms"
        };

        internal GrapeCity.Documents.Pdf.Spec.IPdfDictHolder _documentCatalog;
        bool _destsParsed;
        bool _namesParsed;
        bool _structTreeRootParsed;

        internal void ParseDests(PdfDocument doc)
        {
            if (_destsParsed)
                return;
            _destsParsed = true;
            // Requires _documentCatalog to be non-null. The getters only call this while Parser is
            // set, which happens after a load has assigned the catalog.
            Dests = _documentCatalog.GetObject<DocumentCatalogDestsEntry, DocumentCatalogDestsEntry, IPdfDictHolder>(
                doc, "Dests", DocumentCatalogDestsEntry.Parser.Instance);
        }

        internal void ParseNames(PdfDocument doc)
        {
            if (_namesParsed)
                return;
            _namesParsed = true;
            IPdfDictHolder value;
            if (_documentCatalog.TryGetDict("Names", out value))
            {
                Names.Read(doc, value);
                // When the Names tree holds destinations, the catalog-level Dests entry is
                // discarded in favour of it. This relies on ParseDests having run first, as it
                // does in the NamedDestinations getter.
                if (Names.Dests != null)
                    Dests = null;
            }
        }

        internal void ParseStructTreeRoot(PdfDocument doc)
        {
            if (_structTreeRootParsed)
                return;
            _structTreeRootParsed = true;
            IPdfDictHolder value;
            if (_documentCatalog.TryGetDict("StructTreeRoot", out value))
                _structTreeRoot.Read(doc, value);
        }

        private void ReadDocumentCatalog(Spec.IPdfDictHolder pdh, Spec.IPdfDictHolder pages)
        {
            ParserLog?.BeginParseObj("DocumentCatalog", pdh.ObjID);
            _documentCatalog = pdh;
            string name;
            if (pdh.TryGetName("Version", out name, true))
                _pdfVersion = name;
            _viewerPreferences.PageLayout = pdh.GetEnum("PageLayout", _viewerPreferences.PageLayout);
            _viewerPreferences.PageMode = pdh.GetEnum("PageMode", _viewerPreferences.PageMode);
            Spec.IPdfDictHolder value;
            if (pdh.TryGetDict("ViewerPreferences", out value))
                _viewerPreferences.Read(value);

            if (pdh.TryGetDict( "AcroForm", out value))
                _acroForm.Read(value);
            

            if (pages != null)
                _pages.Read(pages);
            // Coordinates are updated only for annotations placed on exactly one page, and only
            // after all pages have been read.
            foreach (var page in _pages)
                foreach (var fld in page.Annotations)
                    if (fld.Pages.Count == 1)
                        fld.UpdateCoords();

            if (pdh.TryGetDict("Outlines", out value))
                _outlines.Read(this, value);
            object vObj;
            // OpenAction can be either an action dictionary or a destination. A non-dictionary
            // value is parsed as a destination.
            if (pdh.TryGetRealValue("OpenAction", out vObj))
            {
                value = vObj as IPdfDictHolder;
                if (value != null)
                    _openAction = GrapeCity.Documents.Pdf.Actions.ActionBase.Parser.Instance.Parse<GrapeCity.Documents.Pdf.Actions.ActionBase>(Parser, value);
                else
                {
                    _openAction = GrapeCity.Documents.Pdf.DestinationBase.Parser.Instance.Parse<GrapeCity.Documents.Pdf.DestinationBase>(Parser, vObj);
                }
            }
            _metadata = pdh.GetObject<GrapeCity.Documents.Pdf.Metadata,
                Metadata, GrapeCity.Documents.Pdf.Spec.PdfStreamObject>(
                this, "Metadata", GrapeCity.Documents.Pdf.Metadata.Parser.Instance);

            if (pdh.TryGetDict("PageLabels", out value))
                PageLabelingRangesInt.Read(this, value);
            Spec.IPdfArrayHolder valArray;
            if (pdh.TryGetArray("Threads", out valArray))
                ArticleThreadsInt.Read(this, valArray);

            // The list is cleared before reading, so a repeated load never keeps intents from
            // earlier.
            OutputIntents.Clear();
            if (pdh.TryGetArray("OutputIntents", out valArray))
            {
                for (int i = 0; i < valArray.Value.Count; ++i)
                {
                    var outInt = valArray.GetObject<OutputIntent, OutputIntent, IPdfDictHolder>(this, i, OutputIntent.Parser.Instance);
                    if (outInt != null)
                        OutputIntents.Add(outInt);
                }
            }
            if (pdh.TryGetDict("MarkInfo", out value))
                _markInfo.Read(value);
            _lang = pdh.GetLang("Lang", null);
            GrapeCity.Documents.Pdf.AssociatedFiles.Read(this, af_=>_associatedFiles= af_, pdh);
                
            // Catalog entries that are not in s_KnownProps are kept in _unknownProps. Anything
            // added to that set is therefore no longer preserved as an unknown property.
            pdh.CopyToExcluding(ref _unknownProps, s_KnownProps);
            ParserLog?.EndOperation();
        }

        PdfDict _unknownProps;
        #endregion

        #endregion private

        #region internal, etc.
        internal PdfParser Parser;
        #endregion internal
        #endregion Private

        PdfDocument IDocProvider.Doc => this;

        GrapeCity.Documents.Pdf.Text.ISystemFontProvider _systemFontProvider;

        /// <summary>
        /// The helper objects must exist before Clear runs, because Clear resets them rather than
        /// creating them.
        /// </summary>
        void Init()
        {
            _systemFontProvider = GrapeCity.Documents.Pdf.Util.DefaultSystemFontProvider.Instance;
			_writeComments = c_DefWriteComments;
            _imageOptions = new ImageOptions();
            _security = new GrapeCity.Documents.Pdf.Security.Security(this);
            _viewerPreferences = new ViewerPreferences(this);
            _pages = new PageCollection(this);
            _outlines = new RootOutlineNodeCollection(this);
            NamedDestionationsInt = new NamedDestinations(this);
            _acroForm = new GrapeCity.Documents.Pdf.AcroForms.AcroForm(this);
            EmptyResourceDictionary = new GrapeCity.Documents.Pdf.Graphics.ResourceDictionary();
            Names = new NameDictionary();
            _structTreeRoot = new GrapeCity.Documents.Pdf.Structure.StructTreeRoot(this);
            _markInfo = new GrapeCity.Documents.Pdf.Structure.MarkInfo();
            PageLabelingRangesInt = new PageLabelingRanges();
            ArticleThreadsInt = new Articles.ArticleThreads(this);
            // Clear sets up the fresh FileID, the metadata and the document info.
            Clear();
        }

        public PdfDocument(string licenseKey = null)
        {
            Init();
        }
    }

    ///<summary>
    /// Represents the text found in PDF document, an array of rectangular regions containing the text, the position of the match in the document. 
    ///</summary>
    internal class FoundPosition
    {
        internal FoundPosition(string nearText, int positionInNearText, TextMapFragment textMapFragment, Quadrilateral[] bounds)
        {
            _nearText = nearText;
            _positionInNearText = positionInNearText;
            _textMapFragment = textMapFragment;
            _bounds = bounds;
        }
        #region Equals
        /// <summary>
        /// Returns true if both parameters are equal, considering nulls.
        /// </summary>
        public static bool AreSame(FoundPosition fp1, FoundPosition fp2)
        {
            // Two nulls count as equal, and a single null counts as unequal. Otherwise the page,
            // the text, the position, the fragment and the bounds must all match.
            if (fp1 == null && fp2 == null)
                return true;
            if (fp1 == null || fp2 == null)
                return false;
            return
                fp1._pageIndex == fp2._pageIndex &&
                fp1._nearText == fp2._nearText &&
                fp1._positionInNearText == fp2._positionInNearText &&
                TextMapFragment.AreSame(fp1._textMapFragment, fp2._textMapFragment) &&
                FC.EQ(fp1._bounds, fp2._bounds);
        }
        #endregion Eqautls
        public int PageIndex { get => _pageIndex; internal set => _pageIndex = value; }

        ///<summary>
        /// The text found in PDF document.
        ///</summary>
        public string NearText => _nearText;


        public int PositionInNearText => _positionInNearText;

        public TextMapFragment TextMapFragment => _textMapFragment;

        ///<summary>
        /// An array of rectangular regions that contain the found text.
        ///</summary>
        public Quadrilateral[] Bounds => _bounds;

        int _pageIndex;
        readonly string _nearText;
        readonly int _positionInNearText;
        readonly TextMapFragment _textMapFragment;
        readonly Quadrilateral[] _bounds;
    }

    ///<summary>
    /// Parameters for finding text within a PDF document.
    ///</summary>
    internal class FindTextParams
    {
        public bool IgnoreErrors => _ignoreErrors;
        public string Text => _text;           // The text to search for
        public bool WholeWord => _wholeWord;         // Whether the found text should be a whole word
        public bool MatchCase => _matchCase;        // Whether text should be matched case-sensitively
        public float DpiX => _dpiX;

        public float DpiY => _dpiY;

        string _text;
        bool _wholeWord;
        bool _matchCase;
        float _dpiX;
        float _dpiY;

        bool _ignoreErrors;
        /// <summary>
        /// The 72 dpi defaults match PDF user-space units. Errors are ignored by default, so a bad
        /// page is not meant to stop a search.
        /// </summary>
        public FindTextParams(string text, bool wholeWord, bool matchCase, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            _text = text;
            _wholeWord = wholeWord;
            _matchCase = matchCase;
            _dpiX = dpiX;
            _dpiY = dpiY;
            _ignoreErrors = ignoreErrors;
        }
    }


    /// <summary>
    /// Provides options for raster image manipulation.
    /// </summary>
    internal class ImageOptions
    {
        ///<summary>
        /// Methods of converting all bitmaps to PDF raster images.
        ///</summary>
        public enum ImageFormat
        {
            /// <summary>
            /// The format of each image is chosen automatically.
            /// </summary>
            Auto,
            /// <summary>
            /// All images are saved as JPEG.
            /// </summary>
            Jpeg,
            /// <summary>
            /// All images are saved as raw bitmaps.
            /// </summary>
            Raw
        }

        const int c_DefJpegQuality = 75;
        const byte c_DefAlphaThreshold = 255;
        const bool c_DefCompressColors = false;
        const ImageFormat c_DefFormat = ImageFormat.Auto;

        public void Reset()
        {
            _jpegQuality = c_DefJpegQuality;
            _alphaThreshold = c_DefAlphaThreshold;
            _compressColors = c_DefCompressColors;
            _format = c_DefFormat;
        }

        public void AssignFrom(ImageOptions source)
        {
            _jpegQuality = source._jpegQuality;
            _alphaThreshold = source._alphaThreshold;
            _compressColors = source._compressColors;
            _format = source._format;
        }

        bool _compressColors;
        ImageFormat _format;


        ///<summary>
        /// Format of all PDF raster images.
        ///</summary>
        public ImageFormat Format { get => _format; set => _format = value; }


        [Obsolete("Use Format instead.")]
        public bool SaveAllImagesAsJpeg
        {
            get { return _format == ImageFormat.Jpeg; }
            // Setting false only resets the format when it is currently Jpeg, so an explicit Raw
            // choice survives.
            set
            {
                if (value)
                    _format = ImageFormat.Jpeg;
                else if (_format == ImageFormat.Jpeg)
                    _format = ImageFormat.Auto;
            }
        }

        ///<summary>
        /// JPEG Quality level (0 (worst) - 100 (best)) for saving images. 
        ///</summary>
        ///<remarks>
        ///Default value is 75.
        ///</remarks>
        public int JpegQuality
        {
            get
            {
                return _jpegQuality;
            }
            set
            {
                // Values outside 0 to 100 throw, and the current value is left unchanged.
                if (value < 0 || value > 100)
                    throw new Exception("Invalid value (must be from 0 to 100)");
                _jpegQuality = value;
            }
        }
        int _jpegQuality = c_DefJpegQuality;

        /// <summary>
        /// Gets or sets the alpha threshold used when saving images.
        /// </summary>
        /// <remarks>
        /// Default value is 255.
        /// </remarks>
        public byte AlphaThreshold
        {
            get
            {
                return _alphaThreshold;
            }
            set
            {
                _alphaThreshold = value;
            }
        }
        byte _alphaThreshold = c_DefAlphaThreshold;

        ///<summary>
        /// Gets or sets whether colors in images are compressed.
        ///</summary>
        public bool CompressColors
        {
            get { return _compressColors; }
            set { _compressColors = value; }
        }
    }
}
