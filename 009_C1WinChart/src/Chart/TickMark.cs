namespace C1.Chart
{
    /// <summary>
    /// Specifies how the tick marks of an axis are drawn.
    /// </summary>
    public enum TickMark
    {
        /// <summary>
        /// No tick marks.
        /// </summary>
        None,
        /// <summary>
        /// Tick marks outside the plot area.
        /// </summary>
        Outside
    }
}
