// Stand-in for C1.Web.Mvc.Fluent's FlexGridBaseBuilder: sets a grid's options and renders the grid into a view.
using System;
using System.Collections.Generic;
using System.Web;

namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// The base of the grid builders; writing it into a view renders the grid.
    /// </summary>
    /// <typeparam name="T">The type of the bound items.</typeparam>
    /// <typeparam name="TControl">The type of the grid.</typeparam>
    /// <typeparam name="TBuilder">The type of the builder.</typeparam>
    public abstract class FlexGridBaseBuilder<T, TControl, TBuilder> : BaseBuilder<TControl, TBuilder>, IHtmlString
        where TControl : FlexGridBase<T>
        where TBuilder : FlexGridBaseBuilder<T, TControl, TBuilder>
    {
        /// <summary>
        /// Creates the builder of the grid.
        /// </summary>
        protected FlexGridBaseBuilder(TControl component) : base(component)
        {
        }

        /// <summary>
        /// Binds the grid to the items.
        /// </summary>
        public TBuilder Bind(IEnumerable<T> value)
        {
            Object.ItemsSource = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Configures the columns.
        /// </summary>
        public virtual TBuilder Columns(Action<ListItemFactory<Column, ColumnBuilder>> builder)
        {
            builder(new ListItemFactory<Column, ColumnBuilder>(Object.Columns, () => new Column(Object.Helper), c => new ColumnBuilder(c)));
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AutoGenerateColumns"/>.
        /// </summary>
        public virtual TBuilder AutoGenerateColumns(bool value)
        {
            Object.AutoGenerateColumns = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowSorting"/>.
        /// </summary>
        public virtual TBuilder AllowSorting(bool value)
        {
            Object.AllowSorting = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.SortingType"/>.
        /// </summary>
        public virtual TBuilder SortingType(Grid.AllowSorting value)
        {
            Object.SortingType = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.HeadersVisibility"/>.
        /// </summary>
        public virtual TBuilder HeadersVisibility(Grid.HeadersVisibility value)
        {
            Object.HeadersVisibility = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowDragging"/>.
        /// </summary>
        public virtual TBuilder AllowDragging(Grid.AllowDragging value)
        {
            Object.AllowDragging = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowMerging"/>.
        /// </summary>
        public virtual TBuilder AllowMerging(Grid.AllowMerging value)
        {
            Object.AllowMerging = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowAddNew"/>.
        /// </summary>
        public virtual TBuilder AllowAddNew(bool value)
        {
            Object.AllowAddNew = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowDelete"/>.
        /// </summary>
        public virtual TBuilder AllowDelete(bool value)
        {
            Object.AllowDelete = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.AllowPinning"/>.
        /// </summary>
        public virtual TBuilder AllowPinning(bool value)
        {
            Object.AllowPinning = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.NewRowAtTop"/>.
        /// </summary>
        public virtual TBuilder NewRowAtTop(bool value)
        {
            Object.NewRowAtTop = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.ChildItemsPath"/>.
        /// </summary>
        public virtual TBuilder ChildItemsPath(string value)
        {
            Object.ChildItemsPath = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.ColumnLayout"/>.
        /// </summary>
        public virtual TBuilder ColumnLayout(string value)
        {
            Object.ColumnLayout = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggedColumn"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggedColumn(string value)
        {
            Object.OnClientDraggedColumn = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggedRow"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggedRow(string value)
        {
            Object.OnClientDraggedRow = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggingColumn"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggingColumn(string value)
        {
            Object.OnClientDraggingColumn = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggingRow"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggingRow(string value)
        {
            Object.OnClientDraggingRow = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggingColumnOver"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggingColumnOver(string value)
        {
            Object.OnClientDraggingColumnOver = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Sets <see cref="FlexGridBase{T}.OnClientDraggingRowOver"/>.
        /// </summary>
        public virtual TBuilder OnClientDraggingRowOver(string value)
        {
            Object.OnClientDraggingRowOver = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Renders the grid.
        /// </summary>
        public string ToHtmlString()
        {
            return Object.Render();
        }
    }
}
