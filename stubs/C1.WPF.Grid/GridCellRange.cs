// Stand-in for C1.WPF.Grid's GridCellRange.
namespace C1.WPF.Grid
{
	public class GridCellRange
	{
	}
}
