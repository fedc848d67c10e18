namespace C1.Chart
{
    /// <summary>
    /// A series as the chart engine sees it.
    /// </summary>
    public interface ISeries
    {
        /// <summary>
        /// Gets the chart the series belongs to.
        /// </summary>
        IChart Chart { get; }

        /// <summary>
        /// Gets the data source of the series.
        /// </summary>
        object DataSource { get; }

        /// <summary>
        /// Gets the name of the x-values binding.
        /// </summary>
        string BindingX { get; }

        /// <summary>
        /// Gets the X (dim 0) or Y (dim 1) values; the chart takes the axis ranges from them.
        /// </summary>
        double[] GetValues(int dim);

        /// <summary>
        /// Gets the number of legend items of the series.
        /// </summary>
        int GetLegendItemLength();

        /// <summary>
        /// Gets the text of a legend item.
        /// </summary>
        string GetLegendItemName(int index);

        /// <summary>
        /// Gets the style of a legend item's swatch.
        /// </summary>
        _Style GetLegendItemStyle(int index);
    }
}
