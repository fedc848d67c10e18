using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The Windows API calls of the expression editor's rich text box:
	/// the character under a point and the measuring of a formatted range. Under Mono, user32 goes
	/// to the stand-in stubs/win32 (see C1.Win.dll.config).
	/// </summary>
	internal static partial class Win32
	{
		internal static class Msg
		{
			public const int WM_PAINT = 0x000F;
			public const int EM_CHARFROMPOS = 0x00D7;
			public const int EM_FORMATRANGE = 0x0439;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT
		{
			public int x;
			public int y;

			public POINT(Point pt)
			{
				x = pt.X;
				y = pt.Y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public RECT rc;
			public RECT rcPage;
			public CHARRANGE chrg;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref POINT lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Measures the range without drawing it and gives its height in twips (the control then
		/// frees its cached measuring data).
		/// </summary>
		internal static int FormatRange(IntPtr hWnd, ref FORMATRANGE fr)
		{
			SendMessage(hWnd, Msg.EM_FORMATRANGE, IntPtr.Zero, ref fr);
			SendMessage(hWnd, Msg.EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
			return fr.rc.bottom - fr.rc.top;
		}
	}
}
