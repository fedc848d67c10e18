using System;
using System.Collections;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Compares two rows by the values of a range of columns, each in the order the sort flags give
	/// (or, with UseColSort, in the order of its column's Sort).
	/// </summary>
	internal class GridRowComparer : IComparer
	{
		private readonly GridModel _grid;
		private readonly SortFlags _order;
		private readonly int _col1, _col2;

		internal GridRowComparer(GridModel grid, SortFlags order, int col1, int col2)
		{
			_grid = grid;
			_order = order;
			_col1 = Math.Min(col1, col2);
			_col2 = Math.Max(col1, col2);
		}

		public int Compare(object x, object y)
		{
			Row r1 = (Row)x, r2 = (Row)y;
			for (int c = _col1; c <= _col2; c++)
			{
				SortFlags flags = (_order & SortFlags.UseColSort) != 0 ? _grid._cols[c].Sort : _order;
				if ((flags & (SortFlags.Ascending | SortFlags.Descending)) == 0)
					continue;
				object v1 = GetValue(r1, c, flags), v2 = GetValue(r2, c, flags);
				int cmp = (flags & SortFlags.IgnoreCase) != 0 && v1 is string && v2 is string
					? string.Compare((string)v1, (string)v2, StringComparison.CurrentCultureIgnoreCase)
					: _grid.Compare(v1, v2);
				if (cmp != 0)
					return (flags & SortFlags.Descending) != 0 ? -cmp : cmp;
			}
			// equal rows keep their order
			return r1._index.CompareTo(r2._index);
		}

		private object GetValue(Row row, int col, SortFlags flags)
		{
			return (flags & SortFlags.AsDisplayed) != 0 ? (object)_grid.GetDataDisplay(row._index, col) : _grid.GetData(row._index, col);
		}
	}
}
