// Stand-in for C1.WPF.Grid's GridColumn: a column of a grid panel and the item property it shows.
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.Grid
{
	public class GridColumn
	{
		public GridColumn()
		{
			IsVisible = true;
			Width = GridLength.Auto;
		}

		/// <summary>Gets or sets the name of the item property the column shows.</summary>
		public string Binding { get; set; }
		public string Header { get; set; }
		public HorizontalAlignment HeaderHorizontalAlignment { get; set; }
		/// <summary>Gets or sets the format of the column's values.</summary>
		public string Format { get; set; }
		public bool AllowMerging { get; set; }
		public Brush Background { get; set; }
		public bool IsVisible { get; set; }
		public GridLength Width { get; set; }
	}
}
