using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Scales sizes designed at 96 DPI to the screen's DPI.
	/// </summary>
	internal static class Util
	{
		private static float s_factor;

		internal static int Scale(int value)
		{
			if (s_factor == 0)
			{
				using (var bmp = new Bitmap(1, 1))
				using (var g = Graphics.FromImage(bmp))
					s_factor = g.DpiX / 96f;
			}
			return (int)Math.Round(value * s_factor);
		}
	}
}
