// Stand-in for C1.WPF.Grid's FlexGrid: a grid of its items' properties.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Grid
{
	public class FlexGrid : Control
	{
		internal string GetCellText(GridCellType cellType, int row, int column)
		{
			return null;
		}
	}
}
