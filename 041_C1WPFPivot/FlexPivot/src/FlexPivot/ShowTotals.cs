namespace C1.FlexPivot
{
    /// <summary>
    /// Which totals the pivot table shows for its rows or columns.
    /// </summary>
    public enum ShowTotals
    {
        /// <summary>No totals.</summary>
        None,
        /// <summary>A grand total only.</summary>
        GrandTotals,
        /// <summary>A subtotal for each group of the outer fields, and the grand total.</summary>
        Subtotals
    }
}
