using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Framework;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

#region NS5

namespace C1.Win.SuperTooltip
{
	#region ToolStripItemControl

	/// <summary>
	/// Placeholder control that lets a ToolStripItem act as a tooltip key and forwards the item's
	/// mouse events as its own.
	/// </summary>
	internal class ToolStripItemControl : Control
	{
		private ToolStripItem	_item;

		public ToolStripItemControl(ToolStripItem item)
		{
			_item = item;
			_item.MouseEnter += new EventHandler(_item_MouseEnter);
			_item.MouseMove += new MouseEventHandler(_item_MouseMove);
			_item.MouseDown += new MouseEventHandler(_item_MouseDown);
			UpdateItemBounds();
		}

		public Control TopLevelControl
		{
			get
			{
				ToolStripItem parent = _item;
				// Climbs to the root item, so a submenu item resolves through its top-level menu
				// and, for a context menu, through the control that opened it to its Form.
				while (parent.OwnerItem != null)
					parent = parent.OwnerItem;
				Control ctl = parent.Owner;
				if (ctl is ContextMenuStrip)
					ctl = ((ContextMenuStrip) ctl).SourceControl;
				while (ctl != null && !(ctl is Form))
					ctl = ctl.Parent;
				return ctl;
			}
		}

		private void _item_MouseEnter(object sender, EventArgs e)
		{
			UpdateItemBounds();
			OnMouseEnter(e);
		}

		private void _item_MouseMove(object sender, MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		private void _item_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		private void UpdateItemBounds()
		{
			// Converts the item's strip-relative bounds to coordinates relative to the origin
			// this control is positioned in. Requires the item to have an Owner at that moment.
			Rectangle bounds = _item.Owner.RectangleToScreen(_item.Bounds);
			Point topLeft = PointToScreen(new Point(-Left, -Top));
			bounds.Offset(-topLeft.X, -topLeft.Y);
			Bounds = bounds;
		}

		internal ToolStripItem Item
		{
			get { return _item; }
		}

		protected override void Dispose(bool disposing)
		{
			// The item outlives this wrapper, so its events are unhooked; otherwise they would
			// still reach the disposed control.
			if (disposing)
			{
				_item.MouseEnter -= new EventHandler(_item_MouseEnter);
				_item.MouseMove -= new MouseEventHandler(_item_MouseMove);
				_item.MouseDown -= new MouseEventHandler(_item_MouseDown);
			}
			base.Dispose(disposing);
		}
	}

	#endregion
}

#endregion
