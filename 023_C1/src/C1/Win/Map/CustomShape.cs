using System.Drawing;

namespace C1.Win.Map
{
    /// <summary>
    /// Serves as an abstract base class to be used for custom shapes. Accepted by <see cref="MarkerStyle.Shape"/> property.
    /// </summary>
    public abstract class CustomShape : NotifyObject
    {
        /// <summary>
        /// Draws the custom shape.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object used for drawing.</param>
        /// <param name="bounds">Rectangle defining shape bounds.</param>
        /// <param name="style">Current marker style.</param>
        public abstract void Draw(Graphics g, RectangleF bounds, Style style);

        /// <summary>
        /// Gets the shape bounds to be passed to the <see cref="Draw"/> method. This method can be overridden to tweak 
        /// shape bounds (for example, to match a pin point) before drawing the custom shape.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object used for drawing.</param>
        /// <param name="bounds">Original shape bounds (shape outline).</param>
        /// <param name="style">Current marker style.</param>
        /// <returns>Modified shape bounds to be passed to <see cref="Draw"/> method.</returns>
        public virtual RectangleF GetDrawingBounds(Graphics g, RectangleF bounds, Style style)
        {
            // The default leaves the bounds unchanged; overrides may shift them, for example to
            // place a pin point.
            return bounds;
        }

        /// <summary>
        /// Used for hit testing of markers. Checks if the specified point is contained within this marker's bounds.
        /// </summary>
        /// <param name="g">A <see cref="Graphics"/> object used for drawing.</param>
        /// <param name="bounds">Shape bounds.</param>
        /// <param name="point">Point to test.</param>
        /// <param name="style">Current marker style.</param>
        public virtual bool IsVisible(Graphics g, RectangleF bounds, PointF point, Style style)
        {
            // The default test is a plain rectangle check, so transparent corners of a shape still
            // count as hits; override it for exact outlines.
            return bounds.Contains(point);
        }
    }
}
