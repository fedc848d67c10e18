using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A list of cell ranges of a grid, such as its custom merged ranges.
	/// </summary>
	public class CellRangeCollection : IEnumerable
	{
		private readonly C1FlexGridBase _grid;
		private readonly List<CellRange> _list = new List<CellRange>();

		internal CellRangeCollection(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Gets the number of ranges.</summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>Gets a range by its position.</summary>
		public CellRange this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>
		/// Adds a range and repaints the grid.
		/// </summary>
		public int Add(CellRange rg)
		{
			rg.Normalize();
			_list.Add(rg);
			_grid.Invalidate();
			return _list.Count - 1;
		}

		/// <summary>
		/// Removes a range.
		/// </summary>
		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
			_grid.Invalidate();
		}

		/// <summary>
		/// Removes every range.
		/// </summary>
		public void Clear()
		{
			_list.Clear();
			_grid.Invalidate();
		}

		/// <summary>
		/// Gets the position of the first range that contains a cell, or -1.
		/// </summary>
		public int IndexOf(int row, int col)
		{
			for (int i = 0; i < _list.Count; i++)
				if (_list[i].Contains(row, col))
					return i;
			return -1;
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
