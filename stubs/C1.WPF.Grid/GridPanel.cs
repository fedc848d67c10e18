// Stand-in for C1.WPF.Grid's GridPanel.
namespace C1.WPF.Grid
{
	public class GridPanel
	{
	}
}
