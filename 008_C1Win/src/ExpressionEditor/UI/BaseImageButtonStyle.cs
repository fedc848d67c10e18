using System;
using C1.Win.Themes;
using System.Drawing;
using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
  /// <summary>
  /// Image button style class.
  /// </summary>
  public class BaseImageButtonStyle : BaseItemStyle
  {
    internal BaseImageButtonStyle(PanelThemeProvider provider, string name, params StyledPropertyInfo[] props)
      : base(provider, name, props)
    {
      Root = "C1ExpressionEditor\\C1ExpressionEditorPanelStyles\\" + Name;
    }

    internal BaseImageButtonStyle(PanelThemeProvider provider, string name)
      : this(provider, name, new StyledPropertyInfo[]
        { 
          new StyledPropertyInfo("BackColor", typeof(Color)),
          new StyledPropertyInfo("ForeColor", typeof(Color)),
          new StyledPropertyInfo("BorderColor", typeof(Color))
        })
    {
    }

    /// <summary>
    /// Gets a reference to the default style.
    /// </summary>
    protected override C1.Win.Themes.BaseStyle DefaultStyle
    {
      get
      {
        if (ThemeProvider == null)
          return null;
        var baseStyle = ((ExpressionEditorPanelTheme)ThemeProvider.DefaultTheme).ImageButton;
        switch (Name)
        {
          case "ImageButton":
            return baseStyle;
          case "ImageButton\\Hot":
            return baseStyle.Hot;
          case "ImageButton\\Pressed":
            return baseStyle.Pressed;
        }
        // Any name other than the three image-button paths throws.
        throw new Exception("Unknown operand style name!");
      }
    }
    #region overrides

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>A copy of this instance.</returns>
    public override C1.Win.Themes.BaseStyle Clone()
    {
      var ans = new BaseImageButtonStyle((PanelThemeProvider)ThemeProvider, Name);
      ans.Copy(this);
      return ans;
    }

    /// <summary>
    /// Applies options of the specified style to the current style.
    /// </summary>
    /// <param name="dst">Destination style.</param>
    /// <returns>If an options has been changed then true is returned, otherwise false.</returns>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      base.ApplyToStyle(dst);
      dst.WordWrap = false;
      return true;
    }
    #endregion
  }
}
