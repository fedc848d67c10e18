namespace C1.Win.Themes
{
	/// <summary>
	/// A source of a control's themes: the theme it paints with and the one its values are reset to
	/// (implemented by the controls' theme providers, such as the rules manager's).
	/// </summary>
	public interface IThemeProvider
	{
		/// <summary>Gets the theme the control paints with.</summary>
		BaseStyle CurrentTheme { get; }

		/// <summary>Gets the theme the current values are compared with and reset to.</summary>
		BaseStyle DefaultTheme { get; }
	}
}
