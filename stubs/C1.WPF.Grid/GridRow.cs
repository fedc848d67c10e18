// Stand-in for C1.WPF.Grid's GridRow: a row of a grid panel and the item it shows.
using System.Windows.Media;

namespace C1.WPF.Grid
{
	public class GridRow
	{
		public GridRow()
		{
			IsVisible = true;
		}

		public object DataItem { get; set; }
		public bool AllowMerging { get; set; }
		public Brush Background { get; set; }
		public bool IsVisible { get; set; }
	}
}
