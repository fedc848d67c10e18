using System;
using System.Drawing;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// The chart's render engine on GDI+: it draws on the Graphics of a paint. It owns the brushes it is handed.
    /// </summary>
    internal class GdiRenderEngine : IRenderEngine, IDisposable
    {
        private readonly Graphics _g;
        private readonly Font _font;
        private readonly Brush _textBrush;
        private Brush _fill;
        private Pen _stroke;

        public GdiRenderEngine(Graphics g, Font font, Color textColor)
        {
            _g = g;
            _font = font;
            _textBrush = new SolidBrush(textColor);
        }

        public void SetFill(object fill)
        {
            if (_fill != null)
            {
                _fill.Dispose();
            }
            // An int is read as an ARGB colour and gets a brush made here. A Brush is kept as
            // handed. Any other object leaves no fill. The previous fill is disposed first, even
            // one the caller handed in, so a brush must not be used again once it is replaced.
            _fill = fill is int ? new SolidBrush(Color.FromArgb((int)fill)) : fill as Brush;
        }

        public void SetStroke(object stroke)
        {
            if (_stroke != null)
            {
                _stroke.Dispose();
            }
            // Only an int ARGB value makes a pen. Any other object, null included, leaves no
            // stroke, and the old pen is disposed first.
            _stroke = stroke is int ? new Pen(Color.FromArgb((int)stroke)) : null;
        }

        public void SetClipRect(_Rect? rect)
        {
            if (rect.HasValue)
            {
                _g.SetClip(new RectangleF((float)rect.Value.Left, (float)rect.Value.Top, (float)rect.Value.Width, (float)rect.Value.Height));
            }
            else
            {
                _g.ResetClip();
            }
        }

        /// <summary>
        /// The fill is drawn before the outline so the stroke stays on top of it.
        /// </summary>
        public void DrawRect(double x, double y, double w, double h)
        {
            if (_fill != null)
            {
                _g.FillRectangle(_fill, (float)x, (float)y, (float)w, (float)h);
            }
            if (_stroke != null)
            {
                _g.DrawRectangle(_stroke, (float)x, (float)y, (float)w, (float)h);
            }
        }

        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            if (_stroke != null)
            {
                _g.DrawLine(_stroke, (float)x1, (float)y1, (float)x2, (float)y2);
            }
        }

        public void DrawString(string s, double x, double y)
        {
            _g.DrawString(s, _font, _textBrush, (float)x, (float)y);
        }

        public SizeF MeasureString(string s)
        {
            return _g.MeasureString(s, _font);
        }

        public void Dispose()
        {
            // Passing null disposes the current brush and pen and leaves both null. The Graphics
            // and the Font are never disposed here.
            SetFill(null);
            SetStroke(null);
            _textBrush.Dispose();
        }
    }
}
