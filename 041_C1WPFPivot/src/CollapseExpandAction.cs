namespace C1.WPF.Pivot
{
    /// <summary>
    /// Whether a group of rows or of columns is collapsed or expanded.
    /// </summary>
    public enum CollapseExpandAction
    {
        Row,
        Column
    }
}
