namespace C1.Chart
{
    /// <summary>
    /// Specifies the side of the plot area where an element is placed.
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// Left of the plot area.
        /// </summary>
        Left,
        /// <summary>
        /// Above the plot area.
        /// </summary>
        Top,
        /// <summary>
        /// Right of the plot area.
        /// </summary>
        Right,
        /// <summary>
        /// Below the plot area.
        /// </summary>
        Bottom
    }
}
