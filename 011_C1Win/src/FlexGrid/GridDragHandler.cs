using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Starts OLE drags from the grid: with DragMode Automatic, dragging the selection out of the grid
	/// carries its text.
	/// </summary>
	internal class GridDragHandler
	{
		private C1FlexGridBase _grid;

		internal GridDragHandler(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		internal DragModeEnum Mode { get; set; }

		/// <summary>
		/// Starts dragging the selected cells' text.
		/// </summary>
		internal DragDropEffects StartDrag()
		{
			return _grid.DoDragDrop(_grid.Clip, DragDropEffects.Copy | DragDropEffects.Move);
		}
	}
}
