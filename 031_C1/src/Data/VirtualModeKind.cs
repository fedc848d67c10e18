namespace C1.Data
{
    /// <summary>
    /// How a view source loads its rows.
    /// </summary>
    public enum VirtualModeKind
    {
        /// <summary>
        /// All rows are loaded at once.
        /// </summary>
        None,
        /// <summary>
        /// Only the rows that come into view are loaded.
        /// </summary>
        Rows
    }
}
