using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.RulesManager.Util
{
	/// <summary>
	/// Scales sizes designed at 96 DPI to the screen's DPI.
	/// </summary>
	internal static class HighDpi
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

		public static int Scale(int value)
		{
			return (int)Math.Round(value * Factor);
		}

		public static Thickness Scale(Thickness t)
		{
			return new Thickness(Scale(t.Left), Scale(t.Top), Scale(t.Right), Scale(t.Bottom));
		}
	}
}
