// Stand-in for C1.WPF.Grid's GridHeadersVisibility.
namespace C1.WPF.Grid
{
	public enum GridHeadersVisibility
	{
		None, Column, Row, All
	}
}
