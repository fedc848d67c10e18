using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// The chart as its series and axes see it while it lays out and draws.
    /// </summary>
    public interface IChart
    {
        /// <summary>
        /// Gets the series of the chart.
        /// </summary>
        IList<ISeries> Series { get; }

        /// <summary>
        /// Gets the horizontal axis.
        /// </summary>
        IAxis AxisX { get; }

        /// <summary>
        /// Gets the vertical axis.
        /// </summary>
        IAxis AxisY { get; }

        /// <summary>
        /// Gets whether the chart is rotated (the series swap what they lay along X and Y).
        /// </summary>
        bool IsRotated();

        /// <summary>
        /// Gets the plot area in device coordinates.
        /// </summary>
        _Rect GetPlotRect();
    }
}
