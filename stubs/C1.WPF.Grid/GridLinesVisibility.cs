// Stand-in for C1.WPF.Grid's GridLinesVisibility.
namespace C1.WPF.Grid
{
	public enum GridLinesVisibility
	{
		None, Horizontal, Vertical, All
	}
}
