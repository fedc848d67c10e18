using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.ExpressionEditor.Util
{
	/// <summary>
	/// Scales sizes designed at 96 DPI to the screen's DPI.
	/// </summary>
	internal static class HighDpiHelper
	{
		private static float s_factor;

		/// <summary>Gets the screen DPI over 96.</summary>
		public static float Factor
		{
			get
			{
				if (s_factor == 0)
				{
					using (var bmp = new Bitmap(1, 1))
					using (var g = Graphics.FromImage(bmp))
						s_factor = g.DpiX / 96f;
				}
				return s_factor;
			}
		}

		public static Thickness Scale(Thickness t)
		{
			float f = Factor;
			return f == 1f ? t : new Thickness((int)Math.Round(t.Left * f), (int)Math.Round(t.Top * f), (int)Math.Round(t.Right * f), (int)Math.Round(t.Bottom * f));
		}
	}
}
