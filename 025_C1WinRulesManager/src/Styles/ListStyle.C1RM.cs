/*
 * Styles drop-down lists by extending FormStyle with a Font and an Items sub-style for list
 * entries. The constructor registers seven styled properties and fixes Root. Defaults come from
 * DropDowns.List of the provider's default theme, reached through DefaultStyle and its typed
 * wrapper Default. ApplyToStyle writes the FormStyle values first and Font after them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;
using Thickness = C1.Framework.Thickness;

namespace C1.Win.RulesManager.Styles
{
  public class ListStyle : FormStyle
  {
    #region Constructors
    internal ListStyle(BaseThemeProvider provider)
      : base(provider, "ListStyle",
          new StyledPropertyInfo("Padding", typeof(Thickness)),
          new StyledPropertyInfo("BackColor", typeof(Color)),
          new StyledPropertyInfo("BorderColor", typeof(Color)),
          new StyledPropertyInfo("Line", typeof(int)),
          new StyledPropertyInfo("LineColor", typeof(Color)),
          new StyledPropertyInfo("Font", typeof(Font)),
          new StyledPropertyInfo("Items", typeof(ClickableElementStyle))
          )
    {
      Root = "C1RulesManager\\C1RulesManagerStyles\\DropDowns\\List";

      Font = null;

      // Default is evaluated inside the lambda, not here, so the items' defaults are read from the
      // provider's default theme each time the lambda runs.
      Items = new ClickableElementStyle(provider, "Items" + Name, Root + "\\Items", () => Default.Items);
    }
    #endregion

    #region Font
    [C1Description("Style.Font", "Gets or sets text font of element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Font Font
    {
      get { return (Font)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeFont()
    {
      // Font is serialized only when it differs from the default list's Font; a null font on both
      // sides compares equal.
      return !Equals(Font, Default.Font);
    }
    internal void ResetFont()
    {
      Font = Default.Font;
    }
    #endregion

    #region Items
    [C1Description("Style.Items", "Gets style containing display attributes that determine the general appearance of the list items")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ClickableElementStyle Items
    {
      get { return (ClickableElementStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeItems()
    {
      return !Items.IsDefault;
    }
    internal void ResetItems()
    {
      Items.Reset();
    }
    #endregion

    #region C1Style overrides
    /// <summary>
    /// Returns false only for a null destination. Otherwise FormStyle applies its values first and
    /// Font is written last.
    /// </summary>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      if (dst == null) return false;
      base.ApplyToStyle(dst);

      dst.Font = Font;

      return true;
    }
    #endregion

    #region Misc
    protected override BaseStyle DefaultStyle
    {
      // Casts the provider's default theme to RulesManagerStyles and walks to DropDowns.List.
      get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).DropDowns.List; }
    }

    public override BaseStyle Clone()
    {
      var clone = new ListStyle(ThemeProvider);
      clone.Copy(this);
      return clone;
    }

    /// <summary>
    /// The as cast yields null when DefaultStyle is not a ListStyle.
    /// </summary>
    private ListStyle Default
    {
      get { return DefaultStyle as ListStyle; }
    }
    #endregion
  }
}
