namespace C1.Chart
{
    /// <summary>
    /// An axis as the chart engine sees it.
    /// </summary>
    public interface IAxis
    {
        /// <summary>
        /// Gets or sets the chart the axis belongs to.
        /// </summary>
        IChart Chart { get; set; }

        /// <summary>
        /// Gets the orientation of the axis.
        /// </summary>
        AxisType AxisType { get; }

        /// <summary>
        /// Gets the side of the plot area where the axis stands.
        /// </summary>
        Position Position { get; }

        /// <summary>
        /// Gets whether the axis runs in the reverse direction.
        /// </summary>
        bool Reversed { get; }

        /// <summary>
        /// Gets the length of the tick marks in pixels.
        /// </summary>
        int TickLength { get; }

        /// <summary>
        /// Gets the rectangle the axis takes, laid out by the chart.
        /// </summary>
        _Rect Rect { get; }

        /// <summary>
        /// Converts a data value to a device coordinate along the axis.
        /// </summary>
        double Convert(double value);

        /// <summary>
        /// Sets the range of values the axis shows.
        /// </summary>
        /// <param name="dataType">The type of the values.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="majorUnit">The distance between labels, or null to choose it from the range.</param>
        /// <param name="format">The format of the labels, or null for the general number format.</param>
        void UpdateActualLimits(DataType dataType, double min, double max, double? majorUnit, string format);
    }
}
