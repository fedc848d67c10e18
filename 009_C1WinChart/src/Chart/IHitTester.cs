namespace C1.Chart
{
    /// <summary>
    /// Collects the regions that series draw, so a point can be traced back to a data point.
    /// </summary>
    public interface IHitTester
    {
        /// <summary>
        /// Adds the region of a data point.
        /// </summary>
        /// <param name="rect">The region in device coordinates.</param>
        /// <param name="seriesIndex">The index of the series in the chart.</param>
        /// <param name="pointIndex">The index of the data point in the series.</param>
        /// <param name="x">The data x-value of the point.</param>
        /// <param name="y">The data y-value of the point.</param>
        void Add(_Rect rect, int seriesIndex, int pointIndex, double x, double y);
    }
}
