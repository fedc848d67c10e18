using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using System;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a viewer preferences of PdfDocument.
    /// </summary>
    internal class ViewerPreferences
    {
        /// <summary>
        /// Default value of <see cref="PageLayout"/>.
        /// </summary>
        private const PageLayout c_DefPageLayout = PageLayout.SinglePage;

        /// <summary>
        /// Default value of <see cref="PageMode"/>.
        /// </summary>
        private const PageMode c_DefPageMode = PageMode.Automatic;

        /// <summary>
        /// Default value of <see cref="HideToolbar"/>.
        /// </summary>
        private const bool c_DefHideToolbar = false;

        /// <summary>
        /// Default value of <see cref="HideMenubar"/>.
        /// </summary>
        private const bool c_DefHideMenubar = false;

        /// <summary>
        /// Default value of <see cref="HideWindowUI"/>.
        /// </summary>
        private const bool c_DefHideWindowUI = false;

        /// <summary>
        /// Default value of <see cref="FitWindow"/>.
        /// </summary>
        private const bool c_DefFitWindow = false;

        /// <summary>
        /// Default value of <see cref="CenterWindow"/>.
        /// </summary>
        private const bool c_DefCenterWindow = false;

        /// <summary>
        /// Default value of <see cref="NonFullScreenPageMode"/>.
        /// </summary>
        private const NonFullScreenPageMode c_DefNonFullScreenPageMode = NonFullScreenPageMode.UseNone;

        /// <summary>
        /// Default value of <see cref="Direction"/>.
        /// </summary>
        private const ReadingDirection c_DefDirection = ReadingDirection.L2R;

        /// <summary>
        /// Default value of <see cref="ViewArea"/>.
        /// </summary>
        private const PageBoundary c_DefViewArea = PageBoundary.CropBox;

        /// <summary>
        /// Default value of <see cref="ViewClip"/>.
        /// </summary>
        private const PageBoundary c_DefViewClip = PageBoundary.CropBox;

        /// <summary>
        /// Default value of <see cref="PrintArea"/>.
        /// </summary>
        private const PageBoundary c_DefPrintArea = PageBoundary.CropBox;

        /// <summary>
        /// Default value of <see cref="PrintClip"/>.
        /// </summary>
        private const PageBoundary c_DefPrintClip = PageBoundary.CropBox;

        /// <summary>
        /// Default value of <see cref="PrintScaling"/>.
        /// </summary>
        private const PrintScaling c_DefPrintScaling = PrintScaling.AppDefault;

        /// <summary>
        /// These defaults are null and mean that the entry is absent from the dictionary; the
        /// setters below compare against them to decide whether a version bump is needed.
        /// </summary>
        private static readonly Duplex? c_DefDuplex = null;
        private static readonly bool? c_DefPickTrayByPDFSize = null;
        private static readonly int? c_DefNumCopies = null;
        private static readonly GrapeCity.Documents.Common.OutputRange c_DefPrintPageRange = null;

        /// <summary>
        /// PageLayout and PageMode are never set by Read; they keep their current values unless
        /// Reset or the setters change them.
        /// </summary>
        private PageLayout _pageLayout;
        private PageMode _pageMode;
        private bool _hideToolbar;
        private bool _hideMenubar;
        private bool _hideWindowUI;
        private bool _fitWindow;
        private bool _centerWindow;
        private bool? _displayDocTitle;
        private NonFullScreenPageMode _nonFullScreenPageMode;
        private ReadingDirection _direction;
        private PageBoundary _viewArea;
        private PageBoundary _viewClip;
        private PageBoundary _printArea;
        private PageBoundary _printClip;

        private PdfDocument _doc;
        private PrintScaling _printScaling = PrintScaling.AppDefault;
        private Duplex? _duplex = c_DefDuplex;
        private bool? _pickTrayByPDFSize = c_DefPickTrayByPDFSize;
        private GrapeCity.Documents.Common.OutputRange _printPageRange = c_DefPrintPageRange;
        private int? _numCopies = c_DefNumCopies;

        internal ViewerPreferences(PdfDocument doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Sets all properties from Viewer preferences dictionary
        /// </summary>
        /// <param name="pdh">Holder of ViewerPreferences dictionary</param>
        internal void Read(IPdfDictHolder pdh)
        {
            // BeginParseValue is paired with EndOperation at the end of Read; an early return
            // between them would leave the log operation open.
            PdfDocument.ParserLog?.BeginParseValue(GetType(), pdh);
            _hideToolbar = pdh.GetBool("HideToolbar", c_DefHideToolbar);
            _hideMenubar = pdh.GetBool("HideMenubar", c_DefHideMenubar);
            _hideWindowUI = pdh.GetBool("HideWindowUI", c_DefHideWindowUI);
            _fitWindow = pdh.GetBool("FitWindow", c_DefFitWindow);
            _centerWindow = pdh.GetBool("CenterWindow", c_DefCenterWindow);
            // No default is passed here, so a missing entry leaves the value null and the key
            // absent.
            _displayDocTitle = pdh.GetBool("DisplayDocTitle", null);

            _nonFullScreenPageMode = pdh.GetEnum("NonFullScreenPageMode", c_DefNonFullScreenPageMode);
            _direction = pdh.GetEnum("Direction", c_DefDirection);
            _viewArea = pdh.GetEnum("ViewArea", c_DefViewArea);
            _viewClip = pdh.GetEnum("ViewClip", c_DefViewClip);
            _printArea = pdh.GetEnum("PrintArea", c_DefPrintArea);
            _printClip = pdh.GetEnum("PrintClip", c_DefPrintClip);
            _printScaling = pdh.GetEnum("PrintScaling", c_DefPrintScaling);
            _duplex = pdh.GetEnum("Duplex", c_DefDuplex);
            _pickTrayByPDFSize = pdh.GetBool("PickTrayByPDFSize", c_DefPickTrayByPDFSize);
            _numCopies = pdh.GetInt("NumCopies", c_DefNumCopies);
            // Malformed or missing PrintPageRange leaves the previous _printPageRange in place,
            // because the field is not reset first.
            if (pdh.TryGetIntArray("PrintPageRange", out var rangeInts, false))
            {
                // The array holds start/end pairs; an odd count is logged and ignored as a whole
                // rather than dropping the last element.
                if (rangeInts.Length % 2 == 0)
                {
                    OutputRange.Range[] pr = new OutputRange.Range[rangeInts.Length / 2];
                    for (int i = 0; i < pr.Length; i++)
                    {
                        // The file values are shifted up by one when stored, so an array [0 2 4 4]
                        // becomes the ranges 1–3 and 5–5.
                        pr[i] = new OutputRange.Range(rangeInts[i * 2] + 1, rangeInts[i * 2 + 1] + 1);
                    }
                    _printPageRange = new OutputRange(pr);
                }
                else
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntryInvalidDictValue("PrintPageRange", rangeInts, "Count of elements should be even."));
                }
            }
            PdfDocument.ParserLog?.EndOperation();
        }

        /// <summary>
        /// Reset restores defaults without calling the property setters, so it never raises the
        /// document's minimum PDF version.
        /// </summary>
        public void Reset()
        {
            _pageLayout = c_DefPageLayout;
            _pageMode = c_DefPageMode;
            _hideToolbar = c_DefHideToolbar;
            _hideMenubar = c_DefHideMenubar;
            _hideWindowUI = c_DefHideWindowUI;
            _fitWindow = c_DefFitWindow;
            _centerWindow = c_DefCenterWindow;
            _displayDocTitle = null;
            _nonFullScreenPageMode = c_DefNonFullScreenPageMode;
            _direction = c_DefDirection;
            _viewArea = c_DefViewArea;
            _viewClip = c_DefViewClip;
            _printArea = c_DefPrintArea;
            _printClip = c_DefPrintClip;
            _printScaling = c_DefPrintScaling;
            _duplex = c_DefDuplex;
            _pickTrayByPDFSize = c_DefPickTrayByPDFSize;
            _printPageRange = c_DefPrintPageRange;
            _numCopies = c_DefNumCopies;
        }

        /// <summary>
        /// Gets/sets the mode for opening the document.
        /// </summary>
        public PageMode PageMode
        {
            get { return _pageMode; }
            set
            {
                // The version is raised only on an actual change; switching back to another mode
                // never lowers it again.
                if (_pageMode != value)
                {
                    _pageMode = value;
                    if (_pageMode == PageMode.UseOC)
                    {
                        _doc.SetMinPdfVersion("1.5");
                    }
                    else if (_pageMode == PageMode.UseAttachments)
                    {
                        _doc.SetMinPdfVersion("1.6");
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets a <see cref="PageLayout"/> enumeration value.
        /// </summary>
        public PageLayout PageLayout
        {
            get { return _pageLayout; }
            set
            {
                if (_pageLayout != value)
                {
                    _pageLayout = value;
                    // Only the two-page layouts need the higher version; the other layouts leave
                    // it unchanged.
                    if (_pageLayout == PageLayout.TwoPageLeft || _pageLayout == PageLayout.TwoPageRight)
                    {
                        _doc.SetMinPdfVersion("1.5");
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether to hide tool 
        /// bars of the viewer application when the document is active.
        /// </summary>
        public bool HideToolbar
        {
            get { return _hideToolbar; }
            set { _hideToolbar = value; }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether to hide menu 
        /// bars of the viewer application when the document is active.
        /// </summary>
        public bool HideMenubar
        {
            get { return _hideMenubar; }
            set { _hideMenubar = value; }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether to fit the document's window to the size 
        /// of its contents when the document is opened by the viewer application.
        /// </summary>
        public bool FitWindow
        {
            get { return _fitWindow; }
            set { _fitWindow = value; }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether to position the document's window 
        /// in the center of the screen, when the document is opened by the viewer application.
        /// </summary>
        public bool CenterWindow
        {
            get { return _centerWindow; }
            set { _centerWindow = value; }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether to force the viewer application to hide 
        /// the standard controls or the user interface elements of the document's window.
        /// </summary>
        public bool HideWindowUI
        {
            get { return _hideWindowUI; }
            set { _hideWindowUI = value; }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether the window's title bar should display 
        /// the document title. 
        /// </summary>
        /// <remarls>
        /// Setting the value to not <c>null</c> will add
        /// <c>DisplayDocTitle</c> to <c>ViewerPreferences</c> dictionary.
        /// </remarls>
        public bool? DisplayDocTitle
        {
            get { return _displayDocTitle; }
            set
            {
                if (_displayDocTitle != value)
                {
                    _displayDocTitle = value;
                    // Any non-null value, true or false, counts, because the entry is then written
                    // to the dictionary.
                    if (_displayDocTitle != null)
                    {
                        _doc.SetMinPdfVersion("1.4");
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the page mode to use when exiting full-screen mode. 
        /// </summary>
        /// <remarks>
        /// <c>ViewerPreferences.PageMode</c> specifies the page mode when
        /// the document is opened. When a user switches to full-screen mode and then back,
        /// the page mode changes. The <c>ViewerPreferences.NonFullScreenPageMode</c>
        /// property specifies what mode the viewer application returns to.
        /// </remarks>
        /// <seealso cref="PageMode"/>
        public NonFullScreenPageMode NonFullScreenPageMode
        {
            get { return _nonFullScreenPageMode; }
            set { _nonFullScreenPageMode = value; }
        }

        /// <summary>
        /// Gets/sets the predominant reading order for text; 
        /// This entry has no direct effect on the document's 
        /// contents or page numbering, but can be used to determine the relative positioning of
        /// pages when displayed side by side or printed
        /// </summary>
        /// <remarls>
        /// Setting the value to something other than <c>ReadingDirection.L2R</c>
        /// will add the <c>Direction</c> entry to
        /// the <c>ViewerPreferences</c> dictionary.
        /// </remarls>
        public ReadingDirection Direction
        {
            get { return _direction; }
            set
            {
                // Unlike PageMode, this setter has no equality check, so reassigning a non-default
                // value calls SetMinPdfVersion every time.
                _direction = value;
                if (_direction != c_DefDirection)
                {
                    _doc.SetMinPdfVersion("1.3");
                }
            }
        }

        /// <summary>
        /// Gets/sets the page boundary representing the area of a page that should be 
        /// displayed when viewing the document on the screen.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>PageBoundary.CropBox</c> will add the <c>ViewArea</c>
        /// entry to the <c>ViewerPreferences</c> dictionary.
        /// </remarks>
        public PageBoundary ViewArea
        {
            get { return _viewArea; }
            set
            {
                _viewArea = value;
                if (_viewArea != c_DefViewArea)
                {
                    _doc.SetMinPdfVersion("1.4");
                }
            }
        }

        /// <summary>
        /// Gets/sets the page boundary to which the contents of a page should be clipped 
        /// when viewing the document on the screen.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>PageBoundary.CropBox</c> will add the <c>ViewClip</c>
        /// entry to the <c>ViewerPreferences</c> dictionary.
        /// </remarks>
        public PageBoundary ViewClip
        {
            get { return _viewClip; }
            set
            {
                _viewClip = value;
                if (_viewClip != c_DefViewClip)
                {
                    _doc.SetMinPdfVersion("1.4");
                }
            }
        }

        /// <summary>
        /// Gets/sets the page boundary representing the area of a page that should be 
        /// displayed when printing the document.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>PageBoundary.CropBox</c> will add the <c>PrintArea</c>
        /// entry to the <c>ViewerPreferences</c> dictionary.
        /// </remarks>
        public PageBoundary PrintArea
        {
            get { return _printArea; }
            set
            {
                _printArea = value;
                if (_printArea != c_DefPrintArea)
                {
                    _doc.SetMinPdfVersion("1.4");
                }
            }
        }

        /// <summary>
        /// Gets/sets the page boundary to which the contents of a page should be clipped 
        /// when printing the document.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>PageBoundary.CropBox</c> will add the <c>PrintClip</c>
        /// entry to the <c>ViewerPreferences</c> dictionary.
        /// </remarks>
        public PageBoundary PrintClip
        {
            get { return _printClip; }
            set
            {
                _printClip = value;
                if (_printClip != c_DefPrintClip)
                {
                    _doc.SetMinPdfVersion("1.4");
                }
            }
        }

        /// <summary>
        /// Gets/sets the page scaling option.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>PrintScaling.AppDefault</c> will add the
        /// <c>PrintScaling</c> entry to the <c>ViewerPreferences</c>
        /// dictionary.
        /// </remarks>
        public PrintScaling PrintScaling
        {
            get { return _printScaling; }
            set
            {
                _printScaling = value;
                if (_printScaling != c_DefPrintScaling)
                {
                    _doc.SetMinPdfVersion("1.6");
                }
            }
        }
        /// <summary>
        /// Sets the print duplex option
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>null</c> will add the
        /// <c>Duplex</c> entry to the <c>ViewerPreferences</c>
        /// dictionary.
        /// </remarks>
        public Duplex? Duplex
        {
            get { return _duplex; }
            set
            {
                _duplex = value;
                // The comparison is lifted nullable equality, so any non-null Duplex differs from
                // the null default.
                if (_duplex != c_DefDuplex)
                {
                    _doc.SetMinPdfVersion("1.7");
                }
            }
        }

        /// <summary>
        /// Gets/sets a flag specifying whether the PDF page size is used 
        /// to select the input paper tray when printing.
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>null</c> will add the
        /// <c>PickTrayByPDFSize</c> entry to the <c>ViewerPreferences</c>
        /// dictionary.
        /// </remarks>
        public bool? PickTrayByPDFSize
        {
            get { return _pickTrayByPDFSize; }
            set
            {
                _pickTrayByPDFSize = value;
                if (_pickTrayByPDFSize != c_DefPickTrayByPDFSize)
                {
                    _doc.SetMinPdfVersion("1.7");
                }
            }
        }

        /// <summary>
        /// Gets/sets number which represents a default number of copies to be printed 
        /// corresponding to the print dialog as displayed by the viewer
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than <c>null</c>
        /// will add the <c>NumCopies</c> entry to the <c>ViewerPreferences</c>
        /// dictionary.
        /// </remarks>
        public int? NumCopies
        {
            get { return _numCopies; }
            set
            {
                _numCopies = value;
                if (_numCopies != c_DefNumCopies)
                {
                    _doc.SetMinPdfVersion("1.7");
                }
            }
        }

        /// <summary>
        /// Gets/sets value with PrintRange for the PrintDialog to be initialized with
        /// </summary>
        /// <remarks>
        /// Setting the value to something other than
        /// <c>null</c> will add the
        /// <c>PrintPageRange</c> entry to the <c>ViewerPreferences</c>
        /// dictionary.
        /// </remarks>
        public OutputRange PrintPageRange
        {
            get { return _printPageRange; }
            set
            {
                _printPageRange = value;
                // The reference comparison with null is true for any assigned range object,
                // including an empty one.
                if ((object)_printPageRange != (object)c_DefPrintPageRange)
                {
                    _doc.SetMinPdfVersion("1.7");
                }
            }
        }
    }
}
