using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Keeps the theme of an expression editor: its default (empty) theme and the current one.
	/// </summary>
	internal class EditorThemeProvider : BaseThemeProvider
	{
		protected override void CreateEmptyTheme()
		{
			EmptyTheme = new ExpressionEditorTheme(this);
		}

		/// <summary>Gets or sets the theme the editor paints with.</summary>
		public new ExpressionEditorTheme CurrentTheme
		{
			get { return (ExpressionEditorTheme)base.CurrentTheme; }
			set { base.CurrentTheme = value; }
		}
	}
}
