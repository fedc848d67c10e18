// Stand-in for C1.Web.Mvc.Fluent's ColumnBaseBuilder: sets a column's binding, header and flags.
namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// The base of the column builders.
    /// </summary>
    public abstract class ColumnBaseBuilder<TColumn, TBuilder> : BaseBuilder<TColumn, TBuilder>
        where TColumn : ColumnBase
        where TBuilder : ColumnBaseBuilder<TColumn, TBuilder>
    {
        /// <summary>
        /// Creates the builder of the column.
        /// </summary>
        protected ColumnBaseBuilder(TColumn column) : base(column)
        {
        }

        /// <summary>
        /// Sets the bound property.
        /// </summary>
        public TBuilder Binding(string value)
        {
            Object.Binding = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets the header text.
        /// </summary>
        public TBuilder Header(string value)
        {
            Object.Header = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets whether the cells merge.
        /// </summary>
        public virtual TBuilder AllowMerging(bool value)
        {
            Object.AllowMerging = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets whether the user may drag the column.
        /// </summary>
        public virtual TBuilder AllowDragging(bool value)
        {
            Object.AllowDragging = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets whether the user may resize the column.
        /// </summary>
        public virtual TBuilder AllowResizing(bool value)
        {
            Object.AllowResizing = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets whether the column is shown.
        /// </summary>
        public virtual TBuilder Visible(bool value)
        {
            Object.Visible = value;
            return (TBuilder)this;
        }
    }
}
