// Stand-in for C1.WPF.Grid's GridCellRangeEventArgs.
namespace C1.WPF.Grid
{
	public class GridCellRangeEventArgs
	{
	}
}
