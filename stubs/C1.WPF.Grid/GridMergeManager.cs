// Stand-in for C1.WPF.Grid's GridMergeManager: which range a cell is merged into.
namespace C1.WPF.Grid
{
	public class GridMergeManager
	{
		/// <summary>With no merging, every cell is its own range.</summary>
		public virtual GridCellRange GetMergedRange(GridCellType cellType, GridCellRange range)
		{
			return range;
		}
	}
}
