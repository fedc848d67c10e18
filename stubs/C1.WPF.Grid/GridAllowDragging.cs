// Stand-in for C1.WPF.Grid's GridAllowDragging.
namespace C1.WPF.Grid
{
	public enum GridAllowDragging
	{
		None, Columns, Rows, Both
	}
}
