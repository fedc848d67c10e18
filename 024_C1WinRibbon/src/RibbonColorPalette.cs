using System.Drawing;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The colours of the ribbon's saved settings.
	/// </summary>
	internal static class RibbonColorPalette
	{
		/// <summary>Returns the colour of a 32-bit ARGB value as saved in XML.</summary>
		internal static Color ColorFromArgb(int argb)
		{
			return Color.FromArgb(argb);
		}
	}
}
