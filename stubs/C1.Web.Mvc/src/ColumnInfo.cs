// Stand-in for C1.Web.Mvc's ColumnInfo: the column that a client's sort descriptor names, by index.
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
