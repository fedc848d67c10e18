using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// Windows API calls shared by the controls.
	/// </summary>
	internal static partial class Win32
	{
		/// <summary>WM_UPDATEUISTATE action: set the flags.</summary>
		internal const int UIS_SET = 1;

		/// <summary>WM_UPDATEUISTATE flag: keyboard accelerators are hidden.</summary>
		internal const int UISF_HIDEACCEL = 0x2;

		/// <summary>Gets the low word of a message parameter, unsigned.</summary>
		internal static int LOWORDU(IntPtr value)
		{
			return (int)((long)value & 0xFFFF);
		}

		/// <summary>Gets the high word of a message parameter, unsigned.</summary>
		internal static int HIWORDU(IntPtr value)
		{
			return (int)(((long)value >> 16) & 0xFFFF);
		}

		/// <summary>
		/// Plays a system sound; -1 is the simple beep.
		/// </summary>
		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern bool MessageBeep(int type);

		/// <summary>
		/// Changes the size, position and z-order of a window; with SWP_DRAWFRAME it repaints the frame.
		/// </summary>
		[DllImport("user32.dll", ExactSpelling = true)]
		internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
	}
}
