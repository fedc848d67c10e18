using System;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A range of cells of a grid, from (<see cref="r1"/>, <see cref="c1"/>) to (<see cref="r2"/>, <see cref="c2"/>).
	/// The corners may be given in any order; <see cref="Normalize"/> puts the top-left one first.
	/// </summary>
	public struct CellRange
	{
		internal GridModel _grid;

		/// <summary>The first row of the range.</summary>
		public int r1;
		/// <summary>The first column of the range.</summary>
		public int c1;
		/// <summary>The last row of the range.</summary>
		public int r2;
		/// <summary>The last column of the range.</summary>
		public int c2;

		internal CellRange(GridModel grid, int row, int col)
			: this(grid, row, col, row, col)
		{
		}

		internal CellRange(GridModel grid, int row1, int col1, int row2, int col2)
		{
			_grid = grid;
			r1 = row1;
			c1 = col1;
			r2 = row2;
			c2 = col2;
		}

		/// <summary>Gets the top row of the range.</summary>
		[Browsable(false)]
		public int TopRow { get { return Math.Min(r1, r2); } }
		/// <summary>Gets the bottom row of the range.</summary>
		[Browsable(false)]
		public int BottomRow { get { return Math.Max(r1, r2); } }
		/// <summary>Gets the left column of the range.</summary>
		[Browsable(false)]
		public int LeftCol { get { return Math.Min(c1, c2); } }
		/// <summary>Gets the right column of the range.</summary>
		[Browsable(false)]
		public int RightCol { get { return Math.Max(c1, c2); } }

		/// <summary>
		/// Gets whether the range lies inside its grid.
		/// </summary>
		[Browsable(false)]
		public bool IsValid
		{
			get
			{
				if (_grid == null || r1 < 0 || c1 < 0 || r2 < 0 || c2 < 0)
					return false;
				int rows = _grid._rows.Count, cols = _grid._cols.Count;
				return r1 < rows && r2 < rows && c1 < cols && c2 < cols;
			}
		}

		/// <summary>
		/// Gets whether the range holds one cell.
		/// </summary>
		[Browsable(false)]
		public bool IsSingleCell
		{
			get { return r1 == r2 && c1 == c2; }
		}

		/// <summary>
		/// Gets or sets the data of the range's first cell; setting it sets every cell of the range.
		/// </summary>
		[Browsable(false)]
		public object Data
		{
			get { return _grid.GetData(r1, c1); }
			set
			{
				for (int r = TopRow; r <= BottomRow; r++)
					for (int c = LeftCol; c <= RightCol; c++)
						_grid.SetData(r, c, value);
			}
		}

		/// <summary>
		/// Gets or sets the style of the range's first cell; setting it sets every cell of the range.
		/// </summary>
		[Browsable(false)]
		public CellStyle Style
		{
			get
			{
				var s = _grid.GetCellStyle(r1, c1);
				return s != null ? new CellStyle(s) : null;
			}
			set
			{
				for (int r = TopRow; r <= BottomRow; r++)
					for (int c = LeftCol; c <= RightCol; c++)
						_grid.SetCellStyle(r, c, value != null ? value._style : null);
			}
		}

		/// <summary>
		/// Puts the top-left corner first.
		/// </summary>
		public void Normalize()
		{
			int t = TopRow, b = BottomRow, l = LeftCol, r = RightCol;
			r1 = t; r2 = b; c1 = l; c2 = r;
		}

		/// <summary>
		/// Gets whether the range contains a cell.
		/// </summary>
		public bool Contains(int row, int col)
		{
			return ContainsRow(row) && ContainsCol(col);
		}

		/// <summary>
		/// Gets whether the range spans a row.
		/// </summary>
		public bool ContainsRow(int row)
		{
			return row >= TopRow && row <= BottomRow;
		}

		/// <summary>
		/// Gets whether the range spans a column.
		/// </summary>
		public bool ContainsCol(int col)
		{
			return col >= LeftCol && col <= RightCol;
		}

		/// <summary>
		/// Gets whether the range shares at least one cell with another one.
		/// </summary>
		public bool Intersects(CellRange rg)
		{
			return rg.TopRow <= BottomRow && rg.BottomRow >= TopRow && rg.LeftCol <= RightCol && rg.RightCol >= LeftCol;
		}

		/// <summary>
		/// Gets the cells the range shares with another one; the result is not valid when they share none.
		/// </summary>
		public CellRange Intersection(CellRange rg)
		{
			if (!Intersects(rg))
				return new CellRange(_grid, -1, -1);
			return new CellRange(_grid, Math.Max(TopRow, rg.TopRow), Math.Max(LeftCol, rg.LeftCol),
				Math.Min(BottomRow, rg.BottomRow), Math.Min(RightCol, rg.RightCol));
		}

		/// <summary>
		/// Gets the smallest range that holds this range and another one.
		/// </summary>
		public CellRange Union(CellRange rg)
		{
			if (!rg.IsValid)
				return this;
			if (!IsValid)
				return rg;
			return new CellRange(_grid, Math.Min(TopRow, rg.TopRow), Math.Min(LeftCol, rg.LeftCol),
				Math.Max(BottomRow, rg.BottomRow), Math.Max(RightCol, rg.RightCol));
		}

		/// <summary>
		/// Clears the data of the range's cells.
		/// </summary>
		public void Clear(ClearFlags flags)
		{
			_grid.Clear(flags, this);
		}

		internal void ClearDataContent()
		{
			Clear(ClearFlags.Content);
		}
	}
}
