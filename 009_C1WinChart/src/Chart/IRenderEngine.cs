using System.Drawing;

namespace C1.Chart
{
    /// <summary>
    /// The drawing surface of the chart: series and axes draw through it.
    /// </summary>
    public interface IRenderEngine
    {
        /// <summary>
        /// Sets the fill of the shapes that follow: a colour as an ARGB integer, a brush, or null for none.
        /// </summary>
        void SetFill(object fill);

        /// <summary>
        /// Sets the outline of the shapes that follow: a colour as an ARGB integer, or null for none.
        /// </summary>
        void SetStroke(object stroke);

        /// <summary>
        /// Sets the clipping rectangle, or removes it when null.
        /// </summary>
        void SetClipRect(_Rect? rect);

        /// <summary>
        /// Draws a rectangle with the current fill and stroke.
        /// </summary>
        void DrawRect(double x, double y, double w, double h);

        /// <summary>
        /// Draws a line with the current stroke.
        /// </summary>
        void DrawLine(double x1, double y1, double x2, double y2);

        /// <summary>
        /// Draws text with its top left corner at the given point.
        /// </summary>
        void DrawString(string s, double x, double y);

        /// <summary>
        /// Measures text in the current font.
        /// </summary>
        SizeF MeasureString(string s);
    }
}
