namespace C1.Chart
{
    /// <summary>
    /// Specifies the orientation of an axis.
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// A horizontal axis.
        /// </summary>
        X,
        /// <summary>
        /// A vertical axis.
        /// </summary>
        Y
    }
}
