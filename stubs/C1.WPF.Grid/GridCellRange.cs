// Stand-in for C1.WPF.Grid's GridCellRange: a rectangle of cells.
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
	}
}
