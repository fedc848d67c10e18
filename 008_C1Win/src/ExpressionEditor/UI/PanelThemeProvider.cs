using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Keeps the theme of an expression editor panel: its default (empty) theme and the current one.
	/// </summary>
	internal class PanelThemeProvider : BaseThemeProvider
	{
		protected override void CreateEmptyTheme()
		{
			EmptyTheme = new ExpressionEditorPanelTheme(this);
		}

		/// <summary>Gets or sets the theme the panel paints with.</summary>
		public new ExpressionEditorPanelTheme CurrentTheme
		{
			get { return (ExpressionEditorPanelTheme)base.CurrentTheme; }
			set { base.CurrentTheme = value; }
		}
	}
}
