/*
 * Prints a tree of Element objects through the PrintDocument cycle by cutting the body into
 * page-sized source rectangles and drawing each one as a metafile image. OnBeginPrint resets the
 * page counter. The first OnPrintPage call runs Setup, which finds the content area (margins minus
 * header and footer heights), picks the body element for the scale mode, and splits it into rows
 * and columns whose edges try not to cut through leaf elements. Each OnPrintPage call then renders
 * one rectangle, draws the header and footer with placeholders filled in, and advances _currPage.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;

namespace C1.Framework
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    internal class ElementPrintDocument : PrintDocument
    {
        /// <summary>
        /// _eRender is the body the caller supplies; _eBody is the element actually paginated,
        /// assigned in Setup as either _eRender or a clone of it in flow mode.
        /// </summary>
        private Element _eRender, _eBody, _eHeader, _eFooter;
        private ScaleMode _scaleMode;
        /// <summary>
        /// Never drawn as output; it only supplies a Graphics for layout and a reference device
        /// context for metafile creation.
        /// </summary>
        private Bitmap _bmp = new Bitmap(10, 10);
        /// <summary>
        /// Zero-based index into _rects of the next page to print; its value 0 is what makes
        /// OnPrintPage run Setup, and DrawHeaderFooter reads it for the [page] number.
        /// </summary>
        private int _currPage;
        /// <summary>
        /// Source rectangles in _eBody coordinates, one per printed page, in row-major order with
        /// empty cells left out; null outside a print job.
        /// </summary>
        private List<Rectangle> _rects;

        #region Construction

        public ElementPrintDocument(Element body, Element header, Element footer)
        {
            _eRender = body;
            _eHeader = header;
            _eFooter = footer;
            // Matches the DefaultValue attribute on ScaleMode.
            _scaleMode = ScaleMode.ScaleToPageWidth;
        }
        public ElementPrintDocument(Element body)
            : this(body, null, null)
        {
        }
        #endregion

        #region Public Properties
        public Element Body
        {
            get { return _eRender; }
            set { _eRender = value; }
        }

        public Element Header
        {
            get { return _eHeader; }
            set { _eHeader = value; }
        }

        public Element Footer
        {
            get { return _eFooter; }
            set { _eFooter = value; }
        }

        [DefaultValue(ScaleMode.ScaleToPageWidth)]
        public ScaleMode ScaleMode
        {
            get { return _scaleMode; }
            set { _scaleMode = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Resetting the counter here makes the first OnPrintPage call rebuild the page layout for
        /// this job.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            _currPage = 0;

            // Don't print if we don't have anything to print!
            e.Cancel = _eRender == null;

            base.OnBeginPrint(e);
        }

        /// <summary>
        /// Dropping the rectangles frees them between jobs; the next job rebuilds them in Setup
        /// anyway.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            _rects = null;
            _currPage = 0;
            base.OnEndPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // The base call raises PrintPage first, so a handler that sets Cancel stops the page
            // before any rendering.
            base.OnPrintPage(e);

            // Sanity checking.
            if (_eRender == null || e.Cancel)
            {
                e.HasMorePages = false;
                return;
            }

            // The layout is computed from the first page's margins and reused for every later page
            // of the job.
            if (_currPage == 0)
            {
                // First time in: prepare rectangles for each page.
                Setup(e);
            }

            // Check that we're inside bounds.
            if (_rects == null || _currPage < 0 || _currPage >= _rects.Count)
            {
                // Also reached when Setup found no visible leaf content, so nothing is printed.
                e.HasMorePages = false;
                return;
            }

            // The next part of the body to render.
            Rectangle src = _rects[_currPage];

            // Create an image of the current page.
            using (var img = CreateImage(_eBody, src))
            {
                // As long as we have an image draw it.
                if (img != null)
                {
                    DrawPageImage(e, img);
                }

                // Next page...
                _currPage++;
                // For example, with 3 rectangles, printing index 2 moves the counter to 3, so no
                // further page is requested.
                e.HasMorePages = _currPage < _rects.Count && img != null;
            }
        }
        #endregion

        #region Private implementation

        /// <summary>
        /// The header goes at the top of the margin bounds and the footer at the bottom; their
        /// heights come from the layout done in GetContentRectangle, which also yields the body
        /// area between them.
        /// </summary>
        private void DrawPageImage(PrintPageEventArgs e, Image img)
        {
            Rectangle dest = GetContentRectangle(e);

            // Do we have a header?
            if (_eHeader != null)
            {
                var rh = e.MarginBounds;
                rh.Height = _eHeader.Height;
                DrawHeaderFooter(e.Graphics, _eHeader, rh);
            }

            // Do we have a footer?
            if (_eFooter != null)
            {
                Rectangle rf = e.MarginBounds;
                rf.Y = rf.Bottom - _eFooter.Height;
                rf.Height = _eFooter.Height;
                DrawHeaderFooter(e.Graphics, _eFooter, rf);
            }

            // Scale the image if it's bigger than our dest rectangle
            float zoom = System.Math.Min((float)dest.Height / img.Height, (float)dest.Width / img.Width);
            if (zoom < 1)
            {
                dest.Width = (int)System.Math.Ceiling(img.Width * zoom);
                dest.Height = (int)System.Math.Ceiling(img.Height * zoom);
            }
            else
                dest.Size = img.Size;

            // Draw the print page!
            e.Graphics.DrawImage(img, dest);
        }

        /// <summary>
        /// Works on a clone so the placeholder text in the stored header or footer stays intact for
        /// later pages; [page] adds one because _currPage is incremented only after the page is
        /// drawn.
        /// </summary>
        private void DrawHeaderFooter(Graphics g, Element e, Rectangle r)
        {
            // Clone header/footer.
            e = e.Clone();

            // Replace placeholders with content info.
            ReplaceInElement(e, "[page]", _currPage + 1);
            // Counts only pages that have content, since empty cells were left out of _rects.
            ReplaceInElement(e, "[pages]", _rects.Count);
            ReplaceInElement(e, "[date]", System.DateTime.Today.ToShortDateString());
            ReplaceInElement(e, "[time]", System.DateTime.Now.ToShortTimeString());
            ReplaceInElement(e, "[document]", this.DocumentName);

            // Create an image of the element.
            using (var img = CreateImage(e))
            {
                // Draw the header/footer!
                g.DrawImage(img, r);
            }
        }

        /// <summary>
        /// Recurses through children and edits only TextElement nodes, replacing every occurrence
        /// and marking the node dirty so it is measured again. A TextElement's own children are not
        /// visited.
        /// </summary>
        private void ReplaceInElement(Element e, string find, object replace)
        {
            if (e is TextElement)
            {
                var te = (TextElement)e;
                if (te.Text.IndexOf(find) > -1)
                {
                    te.Text = te.Text.Replace(find, replace.ToString());
                    te.SetDirty(true);
                }
            }
            else if (e.HasChildren)
            {
                foreach (Element child in e.Children)
                {
                    ReplaceInElement(child, find, replace);
                }
            }
        }

        /// <summary>
        /// Sets the header and footer widths to the margin width and lays them out on each call.
        /// Example: margin bounds at Y 100 with height 900, a 50-high header and a 30-high footer
        /// give Y 150 and height 820.
        /// </summary>
        private Rectangle GetContentRectangle(PrintPageEventArgs e)
        {
            Rectangle r = e.MarginBounds;

            if (_eHeader != null || _eFooter != null)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    // Header reduces the available rectangle...
                    if (_eHeader != null)
                    {
                        _eHeader.Width = r.Width;
                        _eHeader.Layout(g);
                        int h = _eHeader.Height;
                        r.Y += h;
                        r.Height -= h;
                    }

                    // As does the footer...
                    if (_eFooter != null)
                    {
                        _eFooter.Width = r.Width;
                        _eFooter.Layout(g);
                        int h = _eFooter.Height;
                        r.Height -= h;
                    }
                }
            }
            return r;
        }

        private void Setup(PrintPageEventArgs e)
        {
            // Find out how big the print area is
            Rectangle dest = GetContentRectangle(e);
            
            // Clone the render element if in flow mode...
            if (this.ScaleMode == ScaleMode.FlowToPageWidth)
            {
                // Flow mode clones the body so its width can be set to the page width for reflow
                // without changing the caller's element.
                _eBody = _eRender.Clone();
                _eBody.Width = dest.Width;
            }
            else
                _eBody = _eRender;

            // Ensure the body is measured!
            if (_eBody.IsDirty)
            {
                using (var g = CreateGraphics())
                {
                    // Marks the element dirty and lays it out again so that Size is current before
                    // pagination reads it.
                    _eBody.SetDirty();
                    _eBody.Layout(g);
                }
            }

            // Measure the body
            var rbody = new Rectangle(Point.Empty, _eBody.Size);
            // ScaleToPageWidth widens the page area to the body's width and scales its height by
            // the same ratio, and DrawPageImage later shrinks it back. Example: a 1300-wide body
            // and a 650x820 area give scale 2, so the area becomes 1300x1640: one column, with
            // pages 1640 body units tall. FlowToPageWidth matches no case and keeps the area
            // unchanged.
            switch (this.ScaleMode)
            {
                case ScaleMode.ScaleToPageWidth:
                    // Ensure we can print this at scale.
                    if (rbody.Width > dest.Width)
                    {
                        float scale = (float)rbody.Width / dest.Width;
                        dest.Width = (int)System.Math.Ceiling(dest.Width * scale);
                        dest.Height = (int)System.Math.Ceiling(dest.Height * scale);
                    }
                    break;
                case ScaleMode.ScaleToPageSize:
                    // The whole body goes on a single page.
                    dest = rbody;
                    break;
            }

            // Divide the printable content into pages.
            var yPages = new List<int>();
            // Row boundaries: a body 2000 high with 820-high pages and no cut elements gives 0,
            // 820, 1640, 2460, so the last row extends past the body's bottom.
            int y = 0;
            yPages.Add(y); // start
            while (y < rbody.Height)
            {
                int h = GetPageHeight(_eBody, y, dest.Height);
                y += h;
                yPages.Add(y);
            }

            // Column boundaries, found the same way as the rows.
            var xPages = new List<int>();
            int x = 0;
            xPages.Add(x); // start
            while (x < rbody.Width)
            {
                int w = GetPageWidth(_eBody, x, dest.Width);
                x += w;
                xPages.Add(x);
            }

            // Convert rows and columns into printable areas.
            _rects = new List<Rectangle>();
            // Cells are visited row by row; a cell is kept only if some visible leaf intersects
            // it, so blank regions print no page.
            for (int ir = 0; ir < yPages.Count - 1; ir++)
            {
                for (int ic = 0; ic < xPages.Count - 1; ic++)
                {
                    var r = new Rectangle(xPages[ic], yPages[ir],
                        xPages[ic + 1] - xPages[ic],
                        yPages[ir + 1] - yPages[ir]);
                    if (HasContentElements(r, _eBody))
                    {
                        _rects.Add(r);
                    }
                }
            }
        }

        /// <summary>
        /// Records a metafile the size of r. The transform moves r's top-left corner to the origin
        /// and the clip keeps drawing inside r, so the whole element renders but only area r
        /// appears. The caller owns and disposes the result.
        /// </summary>
        private Image CreateImage(Element e, Rectangle r)
        {
            using (var g = this.CreateGraphics())
            {
                var hdc = g.GetHdc();

                // Create the image of the fixed size.
                var rect = new Rectangle(Point.Empty, r.Size);
                Metafile mf = new Metafile(hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);

                // Create the graphics to render into, offset to the requested area.
                using (var gr = Graphics.FromImage(mf))
                {
                    gr.TranslateTransform(-r.X, -r.Y);
                    gr.IntersectClip(r);
                    e.Render(gr, new Rectangle(Point.Empty, e.Size));
                }

                g.ReleaseHdc(hdc);

                return mf;
            }
        }

        /// <summary>
        /// Renders the whole element at its own size.
        /// </summary>
        private Image CreateImage(Element e)
        {
            return CreateImage(e, new Rectangle(Point.Empty, e.Size));
        }

        private Graphics CreateGraphics()
        {
            return Graphics.FromImage(_bmp);
        }

        /// <summary>
        /// Moves the break up to the top of the highest leaf it would cut, but only if the page
        /// stays more than half full and the new line cuts fewer leaves. Example: top 0, height
        /// 820, a leaf spanning 780 to 860 gives 780 &gt; 410, so the height becomes 780.
        /// </summary>
        private int GetPageHeight(Element e, int top, int height)
        {
            // Are any of the elements being cut off by the bottom of the page?
            var cuts = GetCroppedElementsY(e, top + height);
            if (cuts.Count > 0)
            {
                // Find the topmost 'y' of the elements being cut off
                int bestY = top + height;
                foreach (Element child in cuts)
                {
                    var r = child.GetBounds(e);
                    bestY = System.Math.Min(bestY, r.Y);
                }

                if (bestY > top + height / 2 &&
                    GetCroppedElementsY(e, bestY).Count < cuts.Count)
                {
                    height = bestY - top;
                }
            }
            return height;
        }

        /// <summary>
        /// The horizontal twin of GetPageHeight: it uses left edges and applies the same half-width
        /// and fewer-cuts tests.
        /// </summary>
        private int GetPageWidth(Element e, int left, int width)
        {
            // Are any of the elements being cut off by the edge of the page?
            var cuts = GetCroppedElementsX(e, left + width);
            if (cuts.Count > 0)
            {
                // Find the leftmost 'x' of the elements being cut off
                int bestX = left + width;
                foreach (Element child in cuts)
                {
                    var r = child.GetBounds(e);
                    bestX = System.Math.Min(bestX, r.X);
                }

                if (bestX > left + width / 2 &&
                    GetCroppedElementsX(e, bestX).Count < cuts.Count)
                {
                    width = bestX - left;
                }
            }
            return width;
        }
 
        /// <summary>
        /// Lists visible leaf elements that the horizontal line strictly crosses, using bounds
        /// relative to the root e. A leaf that only touches the line does not count, and invisible
        /// subtrees are skipped.
        /// </summary>
        private List<Element> GetCroppedElementsY(Element e, int y)
        {
            var result = new List<Element>();
            AddCroppedElementsY(result, e, e, y);
            return result;
        }

        private void AddCroppedElementsY(List<Element> list, Element parent, Element e, int y)
        {
            if (e != null && e.Visible)
            {
                if (e.HasChildren)
                {
                    // Child element
                    foreach (Element child in e.Children)
                    {
                        AddCroppedElementsY(list, parent, child, y);
                    }
                }
                else
                {
                    // Does the line cross this element?
                    var r = e.GetBounds(parent);
                    if (r.Top < y && r.Bottom > y)
                    {
                        list.Add(e);
                    }
                }
            }
        }

        /// <summary>
        /// The vertical-line twin of GetCroppedElementsY.
        /// </summary>
        private List<Element> GetCroppedElementsX(Element e, int x)
        {
            var result = new List<Element>();
            AddCroppedElementsX(result, e, e, x);
            return result;
        }

        private void AddCroppedElementsX(List<Element> list, Element parent, Element e, int x)
        {
            if (e != null && e.Visible)
            {
                if (e.HasChildren)
                {
                    // Child element
                    foreach (Element child in e.Children)
                    {
                        AddCroppedElementsX(list, parent, child, x);
                    }
                }
                else
                {
                    // Does the line cross this element?
                    var r = e.GetBounds(parent);
                    if (r.Left < x && r.Right > x)
                    {
                        list.Add(e);
                    }
                }
            }
        }

        /// <summary>
        /// True when any visible leaf, with bounds relative to root e, intersects r; a root with no
        /// children tests its own bounds.
        /// </summary>
        private bool HasContentElements(Rectangle r, Element e)
        {
            return HasContentElements(r, e, e);
        }

        private bool HasContentElements(Rectangle r, Element e, Element parent)
        {
            if (e != null && e.Visible)
            {
                if (e.HasChildren)
                {
                    // Child element
                    foreach (Element child in e.Children)
                    {
                        if (HasContentElements(r, child, parent))
                            return true;
                    }
                }
                else
                {
                    // Do we intersect?
                    return e.GetBounds(parent).IntersectsWith(r);
                }
            }
            return false;
        }

        #endregion

    }
}
