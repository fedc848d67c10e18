// Stand-in for C1.WPF.Grid's GridRow.
namespace C1.WPF.Grid
{
	public class GridRow
	{
	}
}
