namespace C1.WPF.Pivot
{
    /// <summary>
    /// When <see cref="FlexPivotChart"/> shows its legend.
    /// </summary>
    public enum ShowLegend
    {
        /// <summary>When there is more than one series.</summary>
        Automatic,
        Always,
        Never
    }
}
