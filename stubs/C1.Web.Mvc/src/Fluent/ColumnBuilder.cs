// Stand-in for C1.Web.Mvc.Fluent's ColumnBuilder: the builder of a Column.
namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// Configures a <see cref="Column"/>.
    /// </summary>
    public class ColumnBuilder : ColumnBaseBuilder<Column, ColumnBuilder>
    {
        /// <summary>
        /// Creates the builder of the column.
        /// </summary>
        public ColumnBuilder(Column column) : base(column)
        {
        }
    }
}
