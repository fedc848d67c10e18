namespace C1.Chart
{
    /// <summary>
    /// Specifies the type of a chart or series.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// The area below the values is filled.
        /// </summary>
        Area
    }
}
