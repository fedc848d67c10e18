/*
 * Models PDF destinations and parses them from parser values. The Parser accepts a dictionary
 * holding the destination under D, a string or name referring to a named destination, or an array
 * whose second element names the fit type. For an array, the type table creates the matching
 * subclass, whose Read takes the page from element 0 and its own numbers from later elements. Page
 * references resolve later through a parser callback. Stored y values follow the TopLeftCoords
 * flag and are converted on the way out.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal abstract class DestinationBase : PdfIndirectSerializableObject, IAction
    {
        protected DestinationBase() { }

        internal class Parser : PdfObjParser<DestinationBase, object>
        {
            /// <summary>
            /// Maps the fit-type name to a factory for the matching subclass. A name missing from
            /// the table makes TryParse fail.
            /// </summary>
            internal static TypeTable<string, Destination> s_Destinations = new TypeTable<string, Destination>();
            static Parser()
            {
                s_Destinations.Add("XYZ", () => { return new DestinationXYZ(); });
                s_Destinations.Add("Fit", () => { return new DestinationFit(); });
                s_Destinations.Add("FitH", () => { return new DestinationFitH(); });
                s_Destinations.Add("FitV", () => { return new DestinationFitV(); });
                s_Destinations.Add("FitR", () => { return new DestinationFitR(); });
                s_Destinations.Add("FitB", () => { return new DestinationFitB(); });
                s_Destinations.Add("FitBH", () => { return new DestinationFitBH(); });
                s_Destinations.Add("FitBV", () => { return new DestinationFitBV(); });
            }
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, object value, out DestinationBase obj)
            {
                obj = null;

                var pdh = value as IPdfDictHolder;
                // A dictionary is replaced by its D entry; without D there is nothing to parse.
                if (pdh != null && !pdh.TryGetRealValue("D", out value))
                    return false;

                var s = value as PdfString;
                if (s != null)
                {
                    // A string and a name both denote named destinations. The second
                    // DestinationRef argument records which of the two forms was read.
                    obj = new DestinationRef(s.AsString(), true);
                    return true;
                }
                else
                {
                    var n = value as string;
                    if (n != null)
                    {
                        obj = new DestinationRef(n, false);
                        return true;
                    }
                    else
                    {
                        var pa = value as IPdfArrayHolder;
                        // At least two elements are needed, since the page is at index 0 and the
                        // type name at index 1, as in [3 0 R /Fit].
                        if (pa != null && pa.Value.Count > 1)
                        {
                            if (!pa.TryGetName(1, out n, true))
                                return false;
                            TypeTable<string, Destination>.CreateDelegate dlgt;
                            if (!s_Destinations.TryGetValue(n, out dlgt))
                                return false;

                            var dest = dlgt();
                            dest.Read(parser.Doc, pa);
                            obj = dest;
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }

    internal abstract class Destination : DestinationBase
    {
        /// <summary>
        /// Holds a page index (int), a Page object, or null when the page is unknown.
        /// </summary>
        private object _page;

        internal Destination() { }

        /// <summary>
        /// Destinations built in code take y in top-left coordinates, so they set TopLeftCoords.
        /// The internal constructor used by the parser leaves the flag clear, meaning y is stored
        /// bottom-up as in PDF.
        /// </summary>
        public Destination(int pageIndex)
        {
            _page = pageIndex;
            this.TopLeftCoords = true;
        }
        public Destination(Page page)
        {
            _page = page;
            this.TopLeftCoords = true;
        }

        internal bool NamedLinearized
        {
            get { return (mi_PdfFlags & c_flgNamedLinearized) != 0; }
            set
            {
                if (value)
                    mi_PdfFlags |= c_flgNamedLinearized;
                else
                    mi_PdfFlags &= ~c_flgNamedLinearized;
            }
        }
        /// <summary>
        /// These bits live in the inherited mi_PdfFlags; c_flgMax equals the highest of them.
        /// </summary>
        internal const int c_flgTopLeftCoords = 0x4;
        internal const int c_flgNamedLinearized = 0x8;
        internal const int c_flgMax = 0x8;

        private protected bool TopLeftCoords
        {
            get { return (mi_PdfFlags & c_flgTopLeftCoords) != 0; }
            set
            {
                if (value)
                    mi_PdfFlags |= c_flgTopLeftCoords;
                else
                    mi_PdfFlags &= ~c_flgTopLeftCoords;
            }
        }
        /// <summary>
        /// Flips a stored y into PDF space only when it is top-left and the page is a Page object,
        /// whose height is known: height 792 and y 100 give 692. With an index or no page, y passes
        /// through unchanged.
        /// </summary>
        private protected float? ConvertYToPdf(float? y)
        {
            if (y != null)
            {
                var p1 = _page as Page;
                if (p1 != null)
                {
                    return TopLeftCoords
                        ? p1.Size.Height - y
                        : y;
                }
            }
            return y;
        }
        /// <summary>
        /// Returns y in top-left space. A value parsed from PDF is flipped (height 792 and stored
        /// 700 give 92), while one stored top-left is returned as is. Without a Page object, no
        /// flip is possible.
        /// </summary>
        private protected float? ConvertYFromPdf(float? y)
        {
            if (y != null)
            {
                var p1 = _page as Page;
                if (p1 != null)
                {
                    return TopLeftCoords
                        ? y
                        : p1.Size.Height - y;
                }
            }
            return y;
        }

        internal virtual void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            // Element 0 is the page. A missing or PDF null entry gives no page, an integer gives
            // an index, and a reference is resolved once its object is parsed.
            if (pa.Value[0] == null || pa.Value[0] is PdfNull)
            {
                _page = null;
            }
            else if (pa.TryGetInt(0, out var i1, false))
            {
                _page = i1;
            }
            else if (pa.TryGetRef(0, out var pr1))
            {
                // Accepts a Page directly, or borrows the page of a GoTo action's destination.
                // Anything else is logged as a warning and leaves _page unchanged.
                doc.Parser.RegisterObjectReference(pr1.RefID, o1 =>
                {
                    Page p1;
                    ActionGoTo ag1;
                    if ((p1 = o1 as Page) != null)
                    {
                        this._page = p1;
                    }
                    else if ((ag1 = o1 as ActionGoTo) != null && ag1.Dest is Destination d2)
                    {
                        this._page = d2._page;
                    }
                    else
                    {
                        var log = PdfDocument.ParserLog;
                        log?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidDestinationPage, PdfUtil.FormatValue(pr1.RefID))));
                        return;
                    }
                });
            }
            else
            {
                // Any other value type also leaves the destination without a page and is logged.
                _page = null;
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,string.Format(Strings.Parser_InvalidDestinationPage, PdfUtil.FormatValue(pa.Value[0]))));
            }
        }
        /// <summary>
        /// At most one of PageIndex and Page is non-null, depending on what _page holds.
        /// </summary>
        public int? PageIndex
        {
            get { return _page is int ? (int)_page : (int?)null; }
        }
        public Page Page
        {
            get { return this._page as Page; }
        }
    }
    internal class DestinationXYZ : Destination
    {
        private float? _left;
        private float? _top;
        private float? _zoom;

        internal DestinationXYZ() { }

        public DestinationXYZ(int pageIndex, float? left, float? top, float? zoom) : base(pageIndex)
        {
            _left = left;
            _top = top;
            _zoom = zoom;
        }
        public DestinationXYZ(int pageIndex, float? left, float? top) : this(pageIndex, left, top, null) { }
        public DestinationXYZ(int pageIndex, float? top) : this(pageIndex, null, top, null) { }
        public DestinationXYZ(int pageIndex) : this(pageIndex, null, null, null) { }

        public DestinationXYZ(Page page, float? left, float? top, float? zoom) : base(page)
        {
            _left = left;
            _top = top;
            _zoom = zoom;
        }
        public DestinationXYZ(Page page, float? left, float? top) : this(page, left, top, null) { }
        public DestinationXYZ(Page page, float? top) : this(page, null, top, null) { }
        public DestinationXYZ(Page page) : this(page, null, null, null) { }

        /// <summary>
        /// XYZ arrays carry left, top and zoom at indices 2 to 4. Each is read only if the array
        /// reaches that index, so missing trailing values stay null.
        /// </summary>
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            base.Read(doc, pa);
            if (pa.Value.Count > 2)
                _left = pa.GetFloat(2, null);
            if (pa.Value.Count > 3)
                _top = pa.GetFloat(3, null);
            if (pa.Value.Count > 4)
                _zoom = pa.GetFloat(4, null);
        }
        /// <summary>
        /// x needs no flip between coordinate systems, so Left is returned as stored.
        /// </summary>
        public float? Left
        {
            get { return _left; }
        }
        public float? Top
        {
            // Top goes through ConvertYFromPdf, so callers get a top-left y whenever the page is
            // known.
            get { return ConvertYFromPdf(_top); }
        }
        public float? Zoom
        {
            get { return _zoom; }
        }
    }

    internal class DestinationFit : Destination
    {
        internal DestinationFit() { }
        public DestinationFit(int pageIndex) : base(pageIndex) { }
        public DestinationFit(Page page) : base(page) { }
    }
    internal class DestinationFitH : Destination
    {
        private float? _top;

        internal DestinationFitH() { }
        public DestinationFitH(int pageIndex, float? top = null) : base(pageIndex)
        {
            _top = top;
        }
        public DestinationFitH(Page page, float? top = null) : base(page)
        {
            _top = top;
        }
        /// <summary>
        /// FitH carries only top, at index 2.
        /// </summary>
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            base.Read(doc, pa);
            if (pa.Value.Count > 2)
                _top = pa.GetFloat(2, null);
        }
        public float? Top
        {
            get { return ConvertYFromPdf(_top); }
        }
    }
    internal class DestinationFitV : Destination
    {
        private float? _left;

        internal DestinationFitV() { }
        public DestinationFitV(int pageIndex, float? left = null) : base(pageIndex)
        {
            _left = left;
        }
        public DestinationFitV(Page page, float? left = null) : base(page)
        {
            _left = left;
        }
        /// <summary>
        /// FitV carries only left, at index 2, and as an x value it is never converted.
        /// </summary>
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            base.Read(doc, pa);
            if (pa.Value.Count > 2)
                _left = pa.GetFloat(2, null);
        }
        public float? Left
        {
            get { return _left; }
        }
    }
}
