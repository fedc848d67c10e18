// Stand-in for C1.WPF.Grid's GridHitTestInfo: the cell at a point.
namespace C1.WPF.Grid
{
	public class GridHitTestInfo
	{
		public GridHitTestInfo(GridCellType cellType, int row, int column)
		{
			CellType = cellType;
			Row = row;
			Column = column;
		}

		public GridCellType CellType { get; private set; }
		public int Row { get; private set; }
		public int Column { get; private set; }
	}
}
