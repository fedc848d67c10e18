// Stand-in for C1.WPF.Grid's GridCellFactory: makes the element of each cell and binds it to the cell's value.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Grid
{
	public class GridCellFactory
	{
		public FlexGrid Grid { get; internal set; }

		/// <summary>The kind of element a cell needs; cells of one kind share elements.</summary>
		public virtual object GetCellContentType(GridCellType cellType, GridCellRange range)
		{
			return typeof(TextBlock);
		}

		public virtual FrameworkElement CreateCellContent(GridCellType cellType, GridCellRange range, object cellContentType)
		{
			return new TextBlock();
		}

		/// <summary>Shows the cell's formatted value.</summary>
		public virtual void BindCellContent(GridCellType cellType, GridCellRange range, FrameworkElement cellContent)
		{
			var text = cellContent as TextBlock;
			if (text != null)
				text.Text = Grid.GetCellText(cellType, range);
		}

		public virtual void UnbindCellContent(GridCellType cellType, GridCellRange range, FrameworkElement cellContent)
		{
			var text = cellContent as TextBlock;
			if (text != null)
				text.Text = null;
		}
	}
}
