// Stand-in for C1.WPF.Grid's GridNewRowPosition: where a grid shows its new-row template.
namespace C1.WPF.Grid
{
	public enum GridNewRowPosition
	{
		None,
		Top,
		Bottom
	}
}
