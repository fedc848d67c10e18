using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Chart
{
    /// <summary>
    /// Represents an axis that is used to display color scale in a heatmap.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IColorAxis : IAxis, IStyleProvider, ICustomRendering
    {
        /// <summary>
        /// Gets the color scale associated with the axis.
        /// </summary>
        /// <returns>Colors scale.</returns>
        IColorScale GetScale();

        /// <summary>
        /// Creates gradient brush with given color and location.
        /// </summary>
        /// <param name="clr1">The start color.</param>
        /// <param name="clr2">The end color.</param>
        /// <param name="pt1">the start color location.</param>
        /// <param name="pt2">the end color location.</param>
        /// <param name="r">Rectangle bounding gradient</param>
        /// <returns>The brush object.</returns>
        object CreateGradientBrush(int clr1, int clr2, _Point pt1, _Point pt2, _Rect r);
    }
}
