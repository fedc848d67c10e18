// Stand-in for C1.WPF.Grid's GridCellRange: a rectangle of cells, compared by value.
namespace C1.WPF.Grid
{
	public class GridCellRange
	{
		public GridCellRange(int row, int column)
			: this(row, column, row, column)
		{
		}

		public GridCellRange(int row, int column, int row2, int column2)
		{
			Row = row;
			Column = column;
			Row2 = row2;
			Column2 = column2;
		}

		public int Row { get; set; }
		public int Column { get; set; }
		public int Row2 { get; set; }
		public int Column2 { get; set; }

		public bool IsSingleCell
		{
			get { return Row == Row2 && Column == Column2; }
		}

		/// <summary>Whether every cell of <paramref name="range"/> is in this range.</summary>
		public bool Contains(GridCellRange range)
		{
			return range.Row >= Row && range.Row2 <= Row2 && range.Column >= Column && range.Column2 <= Column2;
		}

		public override bool Equals(object obj)
		{
			var r = obj as GridCellRange;
			return r != null && r.Row == Row && r.Column == Column && r.Row2 == Row2 && r.Column2 == Column2;
		}

		public override int GetHashCode()
		{
			return ((Row * 397 ^ Column) * 397 ^ Row2) * 397 ^ Column2;
		}
	}
}
