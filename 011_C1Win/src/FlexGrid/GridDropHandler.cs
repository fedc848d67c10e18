using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Takes OLE drops on the grid: with DropMode Automatic, dropped text fills the cells from the cell
	/// under the mouse, as a paste would.
	/// </summary>
	internal class GridDropHandler
	{
		private C1FlexGridBase _grid;

		internal GridDropHandler(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		internal DropModeEnum Mode { get; set; }

		private bool Accepts(DragEventArgs e)
		{
			return Mode == DropModeEnum.Automatic && e.Data != null && e.Data.GetDataPresent(typeof(string));
		}

		internal void OnDragEnter(DragEventArgs e)
		{
			if (Accepts(e))
				e.Effect = DragDropEffects.Copy;
		}

		internal void OnDragOver(DragEventArgs e)
		{
			if (Accepts(e))
				e.Effect = DragDropEffects.Copy;
		}

		internal void OnDragDrop(DragEventArgs e)
		{
			if (!Accepts(e))
				return;
			Point pt = _grid.PointToClient(new Point(e.X, e.Y));
			HitTestInfo hit = _grid.HitTest(pt);
			if (hit.Row < _grid.Rows.Fixed || hit.Column < _grid.Cols.Fixed)
				return;
			_grid.Select(hit.Row, hit.Column, _grid.Rows.Count - 1, _grid.Cols.Count - 1, false);
			_grid.Clip = (string)e.Data.GetData(typeof(string));
		}
	}
}
