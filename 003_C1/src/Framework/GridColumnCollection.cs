namespace C1.Framework
{
	/// <summary>
	/// A collection of <see cref="GridColumn"/> objects.
	/// </summary>
    public class GridColumnCollection : ElementList
    {
		/// <summary>
		/// Creates a new <c>GridColumnCollection</c> for the specified grid.
		/// </summary>
		/// <param name="grid">The grid.</param>
		public GridColumnCollection(GridPanel grid) : base(grid)
        {
        }

		/// <summary>
		/// Gets the <see cref="GridPanel"/> that owns this collection.
		/// </summary>
		public GridPanel Grid
        {
            get
            {
				return (GridPanel)Owner;
            }
        }

		/// <summary>
		/// Indexer to the column at the specified index.
		/// </summary>
        public new GridColumn this[int index]
        {
            get
            {
                return (GridColumn)base[index];
            }
			set
			{
				base[index] = value;
			}
        }

		/// <summary>
		/// Appends a column to the end of this list.
		/// </summary>
		/// <param name="value">The column to append to the end of the list.</param>
		/// <returns>The list index where the column was inserted.</returns>
        public int Add(GridColumn value)
        {
            return base.Add(value);
        }

		/// <summary>
		/// Creates a new column, and appends it to the end of this list.
		/// </summary>
		/// <returns>The list index where the column was inserted.</returns>
        public int Add()
        {
            return Add(new GridColumn());
        }
    }
}
