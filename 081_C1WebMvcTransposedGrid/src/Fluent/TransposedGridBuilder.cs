using C1.Web.Mvc.Fluent;
using System;
using System.ComponentModel;

namespace C1.Web.Mvc.TransposedGrid.Fluent
{
    /// <summary>
	/// Contains config options for the <see cref="TransposedGrid{T}"/>.
    /// </summary>
	/// <typeparam name="T">The type of items in the collection.</typeparam>
	public class TransposedGridBuilder<T> : FlexGridBaseBuilder<T, TransposedGrid<T>, TransposedGridBuilder<T>>
    {
        /// <summary>
        /// Creates one <see cref="TransposedGridBuilder{T}" /> instance.
        /// </summary>
        /// <param name="component">The <see cref="TransposedGrid{T}" /> object to be configured.</param>
        public TransposedGridBuilder(TransposedGrid<T> component)
            : base(component)
        {
        }

        /// <summary>
        /// Configurate the rows of the <see cref="TransposedGrid{T}" />.
        /// </summary>
        /// <param name="builder">Action object which used to create the Row.</param>
        /// <returns>Current builder.</returns>
        public virtual TransposedGridBuilder<T> Rows(Action<ListItemFactory<Column, ColumnBuilder>> builder)
        {
            // Rows are kept in the grid's Columns list, because a transposed grid shows each field
            // as a row; every item the factory adds becomes a Column bound to the grid's Helper.
            builder(new ListItemFactory<Column, ColumnBuilder>(this.Object.Columns, 
                () => new Column(this.Object.Helper), c => new ColumnBuilder(c)));
            // Returning the same builder lets the page keep chaining calls.
            return this;
        }

        /// <summary>
        /// A value indicating whether to automatically generate rows for each object in the View data.
        /// </summary>
        /// <param name="value">A value indicating whether to automatically generate rows for each object in the View data.</param>
        /// <returns>Current builder.</returns>
        public virtual TransposedGridBuilder<T> AutoGenerateRows(bool value)
        {
            // Only stores the flag; rows are generated later from it, not here.
            this.Object.AutoGenerateRows = value;
            return this;
        }

        /// <summary>
        /// A value indicating whether to automatically generate columns for each object in the View data.
        /// </summary>
        /// <param name="value">TransposedGrid not support it, there is no use.</param>
        /// <returns>Current builder.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override TransposedGridBuilder<T> AutoGenerateColumns(bool value)
        {
            // Ignored on purpose so a chained call from the base builder still compiles but
            // changes nothing; rows are generated through AutoGenerateRows instead.
            return this;
        }

        /// <summary>
        /// IsReadOnly is true will not allow add new.
        /// </summary>
        /// <param name="value">TransposedGrid not support it, there is no use.</param>
        /// <returns>Current builder.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override TransposedGridBuilder<T> AllowAddNew(bool value)
        {
            // Adding new items is not applied to this grid, so the value is dropped and the chain
            // goes on.
            return this;
        }

        /// <summary>
        /// IsReadOnly is true will not allow delete.
        /// </summary>
        /// <param name="value">TransposedGrid not support it, there is no use.</param>
        /// <returns>Current builder.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override TransposedGridBuilder<T> AllowDelete(bool value)
        {
            // Deleting items is not applied to this grid either; the value is dropped.
            return this;
        }

        /// <summary>
        /// Sets whether the user can do sorting by double clicking on the column headers.
        /// </summary>
        /// <param name="value">The <see cref="Grid.AllowSorting"/> value for sorting option.</param> 
        /// <returns>Current builder.</returns>
        public override TransposedGridBuilder<T> SortingType(Grid.AllowSorting value)
        {
            // Overridden so the setting lands on the grid's own SortingType, whose default is None
            // rather than the base default.
            this.Object.SortingType = value;
            return this;
        }

        /// <summary>
        /// Sets the headers visibility of the grid.
        /// </summary>
        /// <param name="value">The <see cref="Grid.HeadersVisibility"/> value that indicates whether this grid displays headers.</param> 
        /// <returns>Current builder.</returns>
        public override TransposedGridBuilder<T> HeadersVisibility(Grid.HeadersVisibility value)
        {
            // Writes the grid's own HeadersVisibility, whose default is Row rather than the base
            // default.
            this.Object.HeadersVisibility = value;
            return this;
        }
    }
}
