// Stand-in for C1.WPF.Grid's GridCellFactory.
namespace C1.WPF.Grid
{
	public class GridCellFactory
	{
	}
}
