namespace C1.Chart
{
    /// <summary>
    /// Specifies the type of the values an axis shows.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Numbers.
        /// </summary>
        Numeric
    }
}
