using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Reads the DPI of the display a control is on. <c>Control.DeviceDpi</c> exists from .NET Framework 4.7
	/// on; where the runtime's Windows Forms lacks it (Mono), the system DPI is used.
	/// </summary>
	internal static class ControlDpi
	{
		private static readonly PropertyInfo s_deviceDpi = typeof(Control).GetProperty("DeviceDpi", BindingFlags.Instance | BindingFlags.Public);

		/// <summary>
		/// Gets the DPI of the display the control is on.
		/// </summary>
		public static int GetDeviceDpi(this Control control)
		{
			if (s_deviceDpi != null)
				return (int)s_deviceDpi.GetValue(control, null);
			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				return (int)Math.Round(g.DpiX);
		}
	}
}
