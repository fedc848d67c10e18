using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The row below a <see cref="RowWithDetails"/> that hosts the detail control the grid's
	/// RowDetailProvider makes for it; the row takes the control's height.
	/// </summary>
	internal class DetailRow : Row
	{
		private Control _control;

		internal DetailRow(RowCollection rows) : base(rows)
		{
		}

		/// <summary>The data row the details belong to.</summary>
		internal RowWithDetails Parent { get; set; }

		internal bool ControlContainsFocus()
		{
			return _control != null && _control.ContainsFocus;
		}

		/// <summary>
		/// Makes the detail control (when the row is shown and has none yet) and places it over the row.
		/// </summary>
		internal void CreateControlIfNotExist()
		{
			GridModel model = Grid;
			C1FlexGrid grid = model != null ? model.View as C1FlexGrid : null;
			if (grid == null || grid.RowDetailProvider == null || Parent == null || !Visible)
				return;
			int parentIndex = Parent.Index;
			if (_control == null)
			{
				IC1FlexGridRowDetail detail = grid.RowDetailProvider(grid, parentIndex);
				_control = detail as Control;
				if (_control == null)
					return;
				detail.Setup(grid, parentIndex);
				grid.Controls.Add(_control);
				detail.UpdateSize(grid, parentIndex, new Size(grid.ClientSize.Width, _control.Height));
				Height = _control.Height;
			}
			Rectangle rc = grid.GetCellRectDisplay(Index, 0);
			_control.Bounds = new Rectangle(0, rc.Y, grid.ClientSize.Width, HeightDisplay);
			_control.Visible = true;
		}

		/// <summary>
		/// Removes the detail control.
		/// </summary>
		internal void RemoveControlIfExist()
		{
			if (_control == null)
				return;
			GridModel model = Grid;
			C1FlexGrid grid = model != null ? model.View as C1FlexGrid : null;
			IC1FlexGridRowDetail detail = _control as IC1FlexGridRowDetail;
			if (grid != null && detail != null && Parent != null)
				detail.Removing(grid, Parent.Index);
			if (_control.Parent != null)
				_control.Parent.Controls.Remove(_control);
			_control.Dispose();
			_control = null;
		}
	}
}
