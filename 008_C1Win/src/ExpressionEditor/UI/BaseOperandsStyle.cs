using System;

using C1.Win.Themes;
using System.Drawing;
using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
  /// <summary>
  /// Operands style class.
  /// </summary>
  public class BaseOperandsStyle : BaseItemStyle
  {
    /// <summary>
    /// The root path is built from Name, so a style's name also selects where its settings live
    /// under the panel styles root.
    /// </summary>
    internal BaseOperandsStyle(PanelThemeProvider provider, string name, params StyledPropertyInfo[] props)
      : base(provider, name, props)
    {
      Root = "C1ExpressionEditor\\C1ExpressionEditorPanelStyles\\" + Name;
    }

    /// <summary>
    /// Hot, pressed and hot-pressed sub-styles are created through this overload with only the
    /// three colour properties.
    /// </summary>
    internal BaseOperandsStyle(PanelThemeProvider provider, string name)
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
        // The default theme is assumed to be an ExpressionEditorPanelTheme; any other theme type
        // makes this cast throw.
        var baseStyle = ((ExpressionEditorPanelTheme)ThemeProvider.DefaultTheme).Operands;
        // Name must be one of the four listed paths, otherwise the getter throws rather than
        // falling back to no default.
        switch (Name)
        {
          case "Operands":
            return baseStyle;
          case "Operands\\Hot":
            return baseStyle.Hot;
          case "Operands\\Pressed":
            return baseStyle.Pressed;
          case "Operands\\HotPressed":
            return baseStyle.HotPressed;
        }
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
      // The copy shares this instance's provider and name, so it resolves to the same default
      // style.
      var ans = new BaseOperandsStyle((PanelThemeProvider)ThemeProvider, Name);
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
      // Word wrap is forced off after the base settings are applied, so a base value can never
      // turn it back on.
      base.ApplyToStyle(dst);
      dst.WordWrap = false;
      return true;
    }
    #endregion   
  }
}
