using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// A series that brings axes of its own (such as a colour axis), laid out and drawn by the chart beside its X and Y axes.
    /// </summary>
    public interface IAxesProvider
    {
        /// <summary>
        /// Gets the additional axes, or null when there are none.
        /// </summary>
        List<IAxis> GetAxes();
    }
}
