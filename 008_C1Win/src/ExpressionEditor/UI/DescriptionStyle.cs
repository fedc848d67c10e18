using C1.Win.Themes;
using System.Drawing;
using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
  /// <summary>
  /// Description panel style class.
  /// </summary>
  public class DescriptionStyle : BaseTextStyle
  {
    /// <summary>
    /// Description is a single style with no hot or pressed states, so its name is fixed.
    /// </summary>
    internal DescriptionStyle(PanelThemeProvider provider)
      : base(provider, "DescriptionStyle",
          new StyledPropertyInfo[] {
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("BorderColor", typeof(Color)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("ForeColor", typeof(Color))
          })
    {
      Root = "C1ExpressionEditor\\C1ExpressionEditorPanelStyles\\Description";
    }

    /// <summary>
    /// Gets a reference to the default style.
    /// </summary>
    protected override C1.Win.Themes.BaseStyle DefaultStyle
    {
      // Returns null when there is no provider or the default theme is not a panel theme, leaving
      // the style with no default.
      get { return ((ExpressionEditorPanelTheme)ThemeProvider?.DefaultTheme)?.Description; }
    }

    #region overrides
    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>A copy of this instance.</returns>
    public override C1.Win.Themes.BaseStyle Clone()
    {
      var ans = new DescriptionStyle((PanelThemeProvider)ThemeProvider);
      ans.Copy(this);
      return ans;
    }
    #endregion

  }
}
