using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes.Shared;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Reads the values of the grid's element styles from a theme, with the default where the theme
	/// has none.
	/// </summary>
	internal static class BaseStyle
	{
		internal static Color GetThemedColor(C1ThemeProxy tp, string path, Color defaultValue)
		{
			return tp.HasValue(path) ? tp.GetColor(path) : defaultValue;
		}

		internal static Font GetThemedFont(C1ThemeProxy tp, string path, Font defaultValue)
		{
			return tp.HasValue(path) ? tp.GetFont(path) : defaultValue;
		}

		internal static Thickness GetThickness(C1ThemeProxy tp, string path, Thickness defaultValue)
		{
			if (!tp.HasValue(path))
				return defaultValue;
			Padding p = tp.GetThickness(path);
			return new Thickness(p.Left, p.Top, p.Right, p.Bottom);
		}
	}
}
