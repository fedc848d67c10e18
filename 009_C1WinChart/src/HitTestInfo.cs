using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// The data point under a point of the chart, as <see cref="FlexChart.HitTest"/> finds it.
    /// </summary>
    public class HitTestInfo
    {
        internal HitTestInfo(Series series, int pointIndex, double x, double y)
        {
            Series = series;
            PointIndex = pointIndex;
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the series of the point.
        /// </summary>
        public Series Series { get; private set; }

        /// <summary>
        /// Gets the index of the point in its series.
        /// </summary>
        public int PointIndex { get; private set; }

        /// <summary>
        /// Gets the data x-value of the point.
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Gets the data y-value of the point.
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Gets the data value of the point.
        /// </summary>
        public object Value
        {
            get { return Series != null ? Series.GetItem(PointIndex) : null; }
        }
    }
}
