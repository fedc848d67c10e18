namespace C1.WPF.Pivot
{
    /// <summary>
    /// The kind of chart <see cref="FlexPivotChart"/> draws.
    /// </summary>
    public enum ChartType
    {
        Column,
        Bar,
        Area,
        Line,
        Scatter
    }
}
