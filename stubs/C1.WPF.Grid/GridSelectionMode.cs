// Stand-in for C1.WPF.Grid's GridSelectionMode.
namespace C1.WPF.Grid
{
	public enum GridSelectionMode
	{
		None, Cell, CellRange, Row, RowRange
	}
}
