// Stand-in for C1.WPF.Grid's GridAllowMerging.
namespace C1.WPF.Grid
{
	public enum GridAllowMerging
	{
		None, Cells, ColumnHeaders, RowHeaders, AllHeaders, All
	}
}
