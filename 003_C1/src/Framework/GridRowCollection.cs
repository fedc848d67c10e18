namespace C1.Framework
{
	/// <summary>
	/// A collection of <see cref="GridRow"/> objects.
	/// </summary>
    public class GridRowCollection : ElementList
    {
		/// <summary>
		/// Creates a new <c>GridRowCollection</c> for the specified grid.
		/// </summary>
		/// <param name="grid">The grid.</param>
		public GridRowCollection(GridPanel grid) : base(grid)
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
		/// Indexer to the row at the specified index.
		/// </summary>
        public new GridRow this[int index]
        {
            get
            {
                // Elements that are not GridRow objects can still get in through the base
                // ElementList methods, and then this cast throws.
                return (GridRow)base[index];
            }
			set
			{
				base[index] = value;
			}
        }

        /// <summary>Appends a row to the end of this list.</summary>
        /// <param name="value">The row to append to the end of the list.</param>
        /// <returns>The list index where the row was inserted.</returns>
        public int Add(GridRow value)
        {
			return base.Add(value);
		}

		/// <summary>
		/// Creates a new row, and appends it to the end of this list.
		/// </summary>
		/// <returns>The list index where the row was inserted.</returns>
		public int Add()
        {
        	return Add(new GridRow());
        }
    }
}
