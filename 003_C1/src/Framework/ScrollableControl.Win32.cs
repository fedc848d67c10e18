using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	public abstract partial class ScrollableControl
	{
		/// <summary>
		/// Gives back a device context got for a non-client paint message.
		/// </summary>
		private void ReleaseHdc(ref Message m, IntPtr hdc)
		{
			if (hdc != IntPtr.Zero)
				ReleaseDC(m.HWnd, hdc);
		}

		/// <summary>
		/// Draws the one-pixel flat border in <see cref="BorderColor"/> around the window.
		/// </summary>
		private void DrawFlatNCBorder(IntPtr hdc)
		{
			if (hdc == IntPtr.Zero)
				return;
			using (Graphics g = Graphics.FromHdc(hdc))
			using (var pen = new Pen(BorderColor))
			{
				g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
			}
		}
	}
}
