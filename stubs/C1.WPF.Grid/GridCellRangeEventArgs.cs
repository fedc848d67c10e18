// Stand-in for C1.WPF.Grid's GridCellRangeEventArgs: event data of a range of cells.
using System;

namespace C1.WPF.Grid
{
	public class GridCellRangeEventArgs : EventArgs
	{
		public GridCellRangeEventArgs(GridCellType cellType, GridCellRange range)
		{
			CellType = cellType;
			CellRange = range;
		}

		public GridCellType CellType { get; private set; }
		public GridCellRange CellRange { get; private set; }
	}
}
