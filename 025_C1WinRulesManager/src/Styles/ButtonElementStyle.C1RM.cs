/*
 * Describes a button's look: its inherited thickness and corner values, a Font, and four state
 * sub-styles (Default, Hot, Pressed and HotPressed) that each look up their own defaults when
 * asked. The constructor must store Root and StyleGetter before building the states, because each
 * state's path and default lambda use them. Font reaches a framework style in BaseApplyToStyle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;
using Thickness = C1.Framework.Thickness;
using Corners = C1.Framework.Corners;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Class containing attributes that determine how to display conrol`s buttons.
  /// </summary>
  public class ButtonElementStyle : ClickableElementStyle
  {
    #region Constructors

    /// <summary>
    /// Registers the nine styled properties that GetProperty and SetProperty read and write through
    /// this class, including each state child and Font.
    /// </summary>
    internal ButtonElementStyle(Themes.BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter)
      : base(provider, name,
          new StyledPropertyInfo("Border", typeof(Thickness)),
          new StyledPropertyInfo("Padding", typeof(Thickness)),
          new StyledPropertyInfo("Margins", typeof(Thickness)),
          new StyledPropertyInfo("Corners", typeof(Corners)),
          new StyledPropertyInfo("Default", typeof(StateElementStyle)),
          new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
          new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
          new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
          new StyledPropertyInfo("Font", typeof(Font))
          )
    {
      Root = root;
      StyleGetter = styleGetter;

      // A null Font means no font is set. Unless one is assigned later, BaseApplyToStyle writes
      // null into the target style.
      Font = null;

      // The lambda calls StyleGetter each time it runs and casts the result to ButtonElementStyle,
      // so a state's defaults follow whatever StyleGetter returns at that moment.
      Default = new StateElementStyle(provider, "Default" + Name, Root + "\\Default", () => ((ButtonElementStyle)StyleGetter()).Default);
      Hot = new StateElementStyle(provider, "Hot" + Name, Root + "\\Hot", () => ((ButtonElementStyle)StyleGetter()).Hot);
      Pressed = new StateElementStyle(provider, "Pressed" + Name, Root + "\\Pressed", () => ((ButtonElementStyle)StyleGetter()).Pressed);
      HotPressed = new StateElementStyle(provider, "HotPressed" + Name, Root + "\\HotPressed", () => ((ButtonElementStyle)StyleGetter()).HotPressed);
    }

    #endregion

    #region Font
    /// <summary>
    /// Gets or sets text font of element.
    /// </summary>
    [C1Description("Style.Font", "Gets or sets text font of element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Font Font
    {
      get { return (Font)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeFont()
    {
      // Font is serialized only when it differs from the default style's Font. Two null fonts
      // compare equal through object.Equals, so an unset font is not written out.
      return !Equals(Font, ((ButtonElementStyle)DefaultStyle).Font);
    }
    internal void ResetFont()
    {
      Font = ((ButtonElementStyle)DefaultStyle).Font;
    }
    #endregion

    #region C1Style overrides
    protected override void BaseApplyToStyle(C1.Framework.Style dst)
    {
      if (dst == null) return;
      base.BaseApplyToStyle(dst);

      dst.Font = Font;
    }
    #endregion

    public override BaseStyle Clone()
    {
      // Passing Root and StyleGetter keeps the clone's default lookup the same as this instance's;
      // Copy then brings over the property values.
      BaseStyle clone = new ButtonElementStyle(ThemeProvider, Name, Root, StyleGetter);
      clone.Copy(this);
      return clone;
    }
  }
}
