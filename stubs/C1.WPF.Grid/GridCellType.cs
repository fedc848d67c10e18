// Stand-in for C1.WPF.Grid's GridCellType: the panels of a grid.
namespace C1.WPF.Grid
{
	public enum GridCellType
	{
		None,
		Cell,
		ColumnHeader,
		RowHeader,
		TopLeft
	}
}
