using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A borderless top-level window that shows over the grid without taking the focus, with a label
	/// inside a one-pixel frame (used by the cell labels of truncated text).
	/// </summary>
	internal class PopUpControl : Form
	{
		private readonly Label _label;

		internal PopUpControl()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Padding = new Padding(1);
			_label = new Label { Dock = DockStyle.Fill, AutoSize = false, BackColor = Color.Transparent };
			Controls.Add(_label);
		}

		/// <summary>The label that shows the text.</summary>
		internal Label Label
		{
			get { return _label; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
		}

		/// <summary>
		/// Shows the window on top without activating it.
		/// </summary>
		internal void ShowNoActivate()
		{
			TopMost = true;
			if (!Visible)
				Show();
		}

		/// <summary>
		/// Hides the window.
		/// </summary>
		internal void HideWindow()
		{
			if (Visible)
				Visible = false;
		}
	}
}
