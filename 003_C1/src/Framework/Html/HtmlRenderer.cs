using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.Framework.Html
{
    /// <summary>A GDI+ renderer for HTML.</summary>
    public class HtmlRenderer
    {
        private string _text;
        private Font _font;
        private Brush _brush;
        private bool _rtl;
        private float _width;
        private HtmlElement _e;

        /// <summary>Indicates whether the text of <see cref="HtmlElement"/>
        /// is displayed from right to left.</summary>
        public bool Rtl
        {
            get { return _rtl; }
            set { _rtl = value; }
        }

        /// <summary>Gets or sets whether generate Pdf tags.</summary>
        [DefaultValue(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool GeneratePdfTags { get; set; }

        #region Layout

        /// <summary>Performs layout of the specified HTML text.</summary>
        /// <param name="text">The HTML text.</param>
        /// <param name="font">The default font.</param>
        /// <param name="brush">The default foreground brush.</param>
        /// <param name="width">The available width, in points.</param>
        public void Layout(string text, Font font, Brush brush, float width)
        {
            // The layout is cached and rebuilt only when an input changes. A null brush never
            // forces a rebuild.
            if (_e == null
                || text != _text
                || font != _font
                || width != _width
                || (brush != null && _brush != brush))
            {
                _text = text;
                _brush = brush;
                _font = font;
                _width = width;

                // width is in units of points (72 point per inch). Need to convert back to 96 per inch.
                int maxWidth = width > 0 ? (int)(width * 96f / 72f + 0.5f) : -1;
                var style = CreateStyle(font, brush);
                _e = new HtmlElement(style, text, _rtl, maxWidth);
                _e.GeneratePdfTags = GeneratePdfTags;

                using (var bmp = new Bitmap(5, 5))
                using (var graphic = Graphics.FromImage(bmp))
                {
                    if (width > 0)
                    {
                        // The element width is scaled from 96 dpi to the screen device dpi taken
                        // from a throwaway bitmap graphics.
                        _e.Width = (int)(width * graphic.DpiX / 96f + 0.5f);
                    }
                    _e.Layout(graphic);
                }
            }
        }

        /// <summary>Performs layout of the specified HTML text on the specified device context.</summary>
        /// <param name="hdc">The device context.</param>
        /// <param name="text">The HTML text.</param>
        /// <param name="font">The default font.</param>
        /// <param name="brush">The default foreground brush.</param>
        /// <param name="width">The available width, in points.</param>
        /// <param name="rtl">Whether the text is displayed from right to left.</param>
        public void Layout(IntPtr hdc, string text, Font font, Brush brush, float width, bool rtl)
        {
            if (_e == null
                || text != _text
                || font != _font
                || width != _width
                || rtl != _rtl
                || (brush != null && _brush != brush))
            {
                _text = text;
                _brush = brush;
                _font = font;
                _width = width;
                _rtl = rtl;

                // width is in units of points (72 point per inch). Need to convert back to 96 per inch.
                int maxWidth = width > 0 ? (int)(width * 96f / 72f + 0.5f) : -1;
                var style = CreateStyle(font, brush);
                _e = new HtmlElement(style, text, _rtl, maxWidth);
                _e.GeneratePdfTags = GeneratePdfTags;

                using (var graphic = Graphics.FromHdc(hdc))
                {
                    _e.Layout(graphic);
                }
            }
        }

        /// <summary>Performs layout for the specified text widget.</summary>
        /// <param name="hdc">The device context.</param>
        /// <param name="text">The HTML text.</param>
        /// <param name="font">The default font.</param>
        /// <param name="brush">The default foreground brush.</param>
        /// <param name="width">The available width, in points.</param>
        public void Layout(IntPtr hdc, string text, Font font, Brush brush, float width)
        {
            Layout(hdc, text, font, brush, width, false);
        }

        /// <summary>Gets the width of the <see cref="HtmlRenderer"/>.</summary>
        public float Width { get { return _e.Width; } }

        /// <summary>Gets the height of the <see cref="HtmlRenderer"/>.</summary>
        public float Height { get { return _e.Height; } }
        #endregion

        /// <summary>Gets the part of image of the <see cref="HtmlRenderer"/>.</summary>
        /// <param name="rc">The rectangle of the frame.</param>
        /// <param name="offset">The vertical offset of the frame.</param>
        /// <param name="frameBottom">Receives the bottom of the rendered frame.</param>
        /// <returns>The rendered image.</returns>
        public Image GetImage(RectangleF rc, int offset, out int frameBottom)
        {
            Metafile metafile = null;

            // Create the metafile.
            using (var bmp = new Bitmap(5, 5))
            using (var graphic = Graphics.FromImage(bmp))
            {
                // The frame is sized in device pixels. At 120 dpi the factor is 1.25, so a
                // 400-wide rectangle becomes 500.
                var resolution = graphic.DpiX / 96;
                var sz = new Size((int)(rc.Width * resolution + 0.5), (int)(rc.Height * resolution + 0.5));

                // left and top-of-frame must be exact.
                var rcFrame = new Rectangle(0, 0, sz.Width, sz.Height);

                // Handle page-break-after/page-break-before
                frameBottom = offset + sz.Height;
                var fb = GetFrameBottom(_e, offset, offset + sz.Height);
                // A break preference above the natural bottom shortens the frame. A result at or
                // before offset is ignored so every frame still moves forward.
                if (fb > offset)
                {
                    frameBottom = fb;
                    sz.Height = frameBottom - offset;
                }

                rcFrame.Height = frameBottom - rcFrame.Top - offset;

                // The metafile takes its reference from the screen hdc, which must be released
                // only after the metafile has been created.
                metafile = new Metafile(graphic.GetHdc(), rcFrame, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
                using (var graphic2 = Graphics.FromImage(metafile))
                {
                    // Restrict drawing to frame
                    graphic2.IntersectClip(rcFrame);

                    // Render onto its device context.
                    // Translate rc (left and top ignored) into a Rectangle
                    var position = new Rectangle(0, -offset, sz.Width, sz.Height + offset);
                    _e.Render(graphic2, position);
                }

                graphic.ReleaseHdc();
            }

            return metafile;
        }

        // Search up the tree for legal break preferences.
        private int GetFrameBottom(Element e, int frameTop, int frameBottom)
        {
            if (e != null)
            {
                // Only the explicit page/column-break styles are allowed to establish a break preference.
                if (e.Style != null && e.Style.Flags != StyleFlags.None)
    {
                    var rc = e.GetBounds(null);
                    // Breaks are honored only below the frame top, so a break at the very top
                    // cannot produce an empty frame.
                    if ((e.Style.Flags & StyleFlags.PageBreakBefore) != 0 && rc.Top > frameTop)
                    {
                        frameBottom = Math.Min(frameBottom, rc.Top);
                    }
                    if ((e.Style.Flags & StyleFlags.PageBreakAfter) != 0 && rc.Bottom > frameTop)
                    {
                        frameBottom = Math.Min(frameBottom, rc.Bottom);
                    }
    }

                if (e.HasChildren)
                {
                    foreach (Element child in e.Children)
                    {
                        frameBottom = Math.Min(frameBottom, GetFrameBottom(child, frameTop, frameBottom));
                    }
                }
                else
                {
                    var rc = e.GetBounds(null);
                    // A leaf that straddles the bottom pushes the break up to its top, so a line
                    // is never cut across two frames.
                    if (rc.Top < frameBottom && rc.Bottom > frameBottom)
                    {
                        frameBottom = Math.Min(frameBottom, rc.Top);
                    }
                }
            }

            return frameBottom;
        }

        private Style CreateStyle(Font font, Brush brush)
        {
            var style = new Style();
            style.Font = font;
            style.ForeBrush = brush;
            // Clip is turned off on the root style so content is not cut at the style's bounds.
            style.Clip = false;
            return style;
        }
    }
}
