using System;

namespace C1.Framework
{
	/// <summary>
	/// A cell of a <see cref="GridPanel"/>.
	/// </summary>
	public class GridCell
    {
		private GridRow _row;
		private int _col;

		/// <summary>
		/// Creates a new <c>GridCell</c>.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="row">The row, zero-based.</param>
		/// <param name="column">The column, zero-based.</param>
		public GridCell(GridPanel grid, int row, int column)
        {
			// Checks against the existing rows and columns only. The GridPanel indexer grows the
			// grid before it creates a cell.
			if (row < 0 || row >= grid.Rows.Count ||
				column < 0 || column >= grid.Columns.Count)
				throw new ArgumentOutOfRangeException("Invalid cell coordinates.");
			_row = grid.Rows[row];
			_col = column;
        }

		/// <summary>
		/// Creates a new <c>GridCell</c>.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="column">The column, zero-based.</param>
		public GridCell(GridRow row, int column)
		{
			_row = row;
			_col = column;
		}

		/// <summary>
		/// Gets or sets the element in this cell.
		/// </summary>
		public Element Element
		{
			get
			{
				// Rows may hold fewer children than there are columns, so a missing slot reads as
				// null.
				return (_col < _row.Children.Count) ? _row.Children[_col] : null;
			}
			set
			{
				// Pads the row with null entries up to this column, so the indexed set on the next
				// line stays in range.
				while (_col >= _row.Children.Count)
					_row.Children.Add(null);
				_row.Children[_col] = value;
			}
		}

		/// <summary>
		/// Gets or sets the row span of this cell.
		/// </summary>
		public int RowSpan
		{
			get
			{
				return _row.GetCellSpan(_col, true);
			}

			set
			{
				_row.SetCellSpan(_col, true, value);
			}
		}

		/// <summary>
		/// Gets or sets the column span of this cell.
		/// </summary>
		public int ColSpan
		{
			get
			{
				return _row.GetCellSpan(_col, false);
			}

			set
			{
				_row.SetCellSpan(_col, false, value);
			}
		}
    }
}
