/*
 * Explicit PDF destinations that show a page fitted to a rectangle, to its bounding box, or to
 * that box at a given top or left coordinate. The base Destination constructors bind the page.
 * Each Read parses the destination array, whose coordinates start at index 2, and passes the array
 * on to base.Read. Top and Bounds run stored Y values through ConvertYFromPdf, while Left is
 * returned as stored.
 */
using GrapeCity.Documents.Pdf.Spec;
using System.Drawing;

namespace GrapeCity.Documents.Pdf
{
    internal class DestinationFitR : Destination
    {
        RectangleF _bounds;
        internal DestinationFitR()
        { }
        public DestinationFitR(int pageIndex, RectangleF bounds)
            : base(pageIndex)
        {
            _bounds = bounds;
        }
        public DestinationFitR(Page page, RectangleF bounds)
            : base(page)
        {
            _bounds = bounds;
        }
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            // The four coordinates are read only when the array has at least six items; otherwise
            // _bounds keeps its current value and only base.Read runs.
            if (pa.Value.Count > 5)
            {
                float x = pa.GetFloat(2, 0);
                float y1 = pa.GetFloat(3, 0);
                float x2 = pa.GetFloat(4, 0);
                float y2 = pa.GetFloat(5, 0);
                // Index 3 becomes the bottom edge and index 5 the top, so [p /FitR 10 20 110 220]
                // gives RectangleF(10, 220, 100, -200), whose Top is 220 and Bottom is 20.
                _bounds = new RectangleF(x, y2, x2 - x, y1 - y2);
            }
            base.Read(doc, pa);
        }
        public RectangleF Bounds => RectangleF.FromLTRB(_bounds.Left, ConvertYFromPdf(_bounds.Top).Value,
            _bounds.Right, ConvertYFromPdf(_bounds.Bottom).Value);
    }

    internal class DestinationFitB : Destination
    {
        internal DestinationFitB()
        { }
        public DestinationFitB(int pageIndex)
            : base(pageIndex)
        { }
        public DestinationFitB(Page page)
            : base(page)
        { }
    }

    internal class DestinationFitBH : Destination
    {
        float? _top;
        internal DestinationFitBH()
        { }
        public DestinationFitBH(int pageIndex, float? top)
            : base(pageIndex)
        {
            _top = top;
        }
        public DestinationFitBH(Page page, float? top)
            : base(page)
        {
            _top = top;
        }
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            base.Read(doc, pa);
            // Top is set only when a value follows the page and type items; otherwise it stays
            // null or keeps the constructor value.
            if (pa.Value.Count > 2)
                _top = pa.GetFloat(2);
        }

        public float? Top => ConvertYFromPdf(_top);
    }

    internal class DestinationFitBV : Destination
    {
        float? _left;
        internal DestinationFitBV()
        { }
        public DestinationFitBV(int pageIndex, float? left)
            : base(pageIndex)
        {
            _left = left;
        }
        public DestinationFitBV(Page page, float? left)
            : base(page)
        {
            _left = left;
        }
        internal override void Read(PdfDocument doc, IPdfArrayHolder pa)
        {
            base.Read(doc, pa);
            if (pa.Value.Count > 2)
                _left = pa.GetFloat(2);
        }
        public float? Left => _left;
    }
}
