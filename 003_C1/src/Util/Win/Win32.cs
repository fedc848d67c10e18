using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// Windows API calls shared by the controls.
	/// </summary>
	internal static class Win32
	{
		/// <summary>
		/// Changes the size, position and z-order of a window; with SWP_DRAWFRAME it repaints the frame.
		/// </summary>
		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
	}
}
