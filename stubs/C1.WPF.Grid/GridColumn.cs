// Stand-in for C1.WPF.Grid's GridColumn.
namespace C1.WPF.Grid
{
	public class GridColumn
	{
	}
}
