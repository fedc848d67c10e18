namespace C1.Web.Mvc
{
    /// <summary>
    /// Describes a column of a grid, as a sort descriptor names it.
    /// </summary>
    public class ColumnInfo
    {
        /// <summary>
        /// Index of the column.
        /// </summary>
        public virtual int Index { get; set; }
    }
}
