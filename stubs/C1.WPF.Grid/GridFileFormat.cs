// Stand-in for C1.WPF.Grid's GridFileFormat.
namespace C1.WPF.Grid
{
	public enum GridFileFormat
	{
		Text, Csv, Html
	}
}
