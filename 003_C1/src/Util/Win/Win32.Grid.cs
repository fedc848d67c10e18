using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Util.Win
{
	/// <summary>
	/// Windows API calls the grid makes.
	/// </summary>
	internal static partial class Win32
	{
		/// <summary>
		/// Window messages the grid handles.
		/// </summary>
		internal static class Gdi
		{
			internal const int WM_CONTEXTMENU = 0x007B;
			internal const int WM_GETOBJECT = 0x003D;

			/// <summary>
			/// The object ids a WM_GETOBJECT asks for.
			/// </summary>
			internal enum UIAEnum
			{
				UiaRootObjectId = -25
			}
		}

		/// <summary>
		/// Gets the control that has the focus, following the active controls down from the active form.
		/// </summary>
		internal static Control GetFocusedControl()
		{
			Control c = Form.ActiveForm;
			while (c != null)
			{
				ContainerControl cc = c as ContainerControl;
				Control next = cc != null ? cc.ActiveControl : null;
				if (next == null || next == c)
					break;
				c = next;
			}
			return c != null && (c.Focused || c.ContainsFocus) ? c : null;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		internal static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// Draws a 3D frame.
		/// </summary>
		internal static void DrawBorder3D(Graphics g, Rectangle rc, Border3DStyle style)
		{
			ControlPaint.DrawBorder3D(g, rc, style);
		}

		[DllImport("gdi32.dll")]
		private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, [Out] byte[] lpbBuffer);

		[DllImport("gdi32.dll")]
		private static extern IntPtr SetEnhMetaFileBits(uint cbBuffer, byte[] lpData);

		/// <summary>
		/// Gets the EMF records of a metafile.
		/// </summary>
		internal static byte[] GetMetafileData(Metafile metafile)
		{
			IntPtr hemf = metafile.GetHenhmetafile();
			uint size = GetEnhMetaFileBits(hemf, 0, null);
			byte[] data = new byte[size];
			GetEnhMetaFileBits(hemf, size, data);
			return data;
		}

		/// <summary>
		/// Makes a metafile of EMF records.
		/// </summary>
		internal static Metafile ReadMetafileFromMemory(byte[] data)
		{
			return new Metafile(SetEnhMetaFileBits((uint)data.Length, data), true);
		}
	}
}
