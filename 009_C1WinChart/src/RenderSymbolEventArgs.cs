using System;
using System.Drawing;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// Provides data for the events the chart raises while it draws a data point.
    /// </summary>
    public class RenderSymbolEventArgs : EventArgs
    {
        internal RenderSymbolEventArgs(IRenderEngine engine, Series series, int index, PointF point)
        {
            Engine = engine;
            Series = series;
            Index = index;
            Point = point;
        }

        /// <summary>
        /// Gets the engine the point is drawn with.
        /// </summary>
        public IRenderEngine Engine { get; private set; }

        /// <summary>
        /// Gets the series of the point.
        /// </summary>
        public Series Series { get; private set; }

        /// <summary>
        /// Gets the index of the point in its series.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Gets the position of the point in device coordinates.
        /// </summary>
        public PointF Point { get; private set; }
    }
}
