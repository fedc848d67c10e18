namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// Reads background brushes from a theme.
	/// </summary>
	internal static class ThemeBrushHelper
	{
		/// <summary>
		/// Gets the brush a theme holds under a path; <paramref name="defaultValue"/> when it holds none.
		/// </summary>
		public static ThemeBrushBase CreateThemeBrush(C1ThemeProxy tp, string path, ThemeBrushBase defaultValue = null)
		{
			return tp.GetBrush(path, defaultValue);
		}
	}
}
