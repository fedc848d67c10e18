// Stand-in for C1.WPF.Grid's GridMergeManager.
namespace C1.WPF.Grid
{
	public class GridMergeManager
	{
	}
}
