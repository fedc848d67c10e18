namespace C1.FlexPivot
{
    /// <summary>
    /// How a value field's values are aggregated in each cell.
    /// </summary>
    public enum Subtotal
    {
        /// <summary>The sum of the values (weighted by the weight field when one is set).</summary>
        Sum,
        /// <summary>The number of values.</summary>
        Count,
        /// <summary>The average of the values (weighted by the weight field when one is set).</summary>
        Average,
        /// <summary>The largest value.</summary>
        Maximum,
        /// <summary>The smallest value.</summary>
        Minimum
    }
}
