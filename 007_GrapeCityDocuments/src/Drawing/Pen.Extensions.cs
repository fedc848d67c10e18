/*
 * Treats a color as visible whenever its alpha is nonzero, whatever its RGB.
 */
using System.Drawing;

namespace GrapeCity.Documents.Drawing
{
	internal static class CommonExtensions
	{
		public static bool IsVisible(this Color color)
		{
			return color.A != 0;
		}
	}
}
