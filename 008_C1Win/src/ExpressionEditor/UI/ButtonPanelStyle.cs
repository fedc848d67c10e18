using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Style of the panel that holds the buttons of the items of a category.
	/// </summary>
	public class ButtonPanelStyle : BasePropStyle
	{
		internal ButtonPanelStyle(PanelThemeProvider provider)
			: base(provider, "ButtonPanel",
			new StyledPropertyInfo("Padding", typeof(Thickness)),
			new StyledPropertyInfo("Margins", typeof(Thickness)),
			new StyledPropertyInfo("BackColor", typeof(Color)),
			new StyledPropertyInfo("Border", typeof(Thickness)),
			new StyledPropertyInfo("BorderColor", typeof(Color)))
		{
			// The theme loader reads this style's values under Root, for example
			// ...\ButtonPanel\BackColor.
			Root = "C1ExpressionEditor\\C1ExpressionEditorPanelStyles\\ButtonPanel";
		}

		protected override C1.Win.Themes.BaseStyle DefaultStyle
		{
			// This is null when there is no provider or no default theme.
			get { return ((ExpressionEditorPanelTheme)ThemeProvider?.DefaultTheme)?.ButtonPanel; }
		}

		public override C1.Win.Themes.BaseStyle Clone()
		{
			// The clone shares this style's provider.
			var style = new ButtonPanelStyle((PanelThemeProvider)ThemeProvider);
			style.Copy(this);
			return style;
		}
	}
}
