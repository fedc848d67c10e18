using System.Collections.Generic;
using System.ComponentModel;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Class containing attributes that determine how to display control's drop-down forms.
  /// </summary>
  public class DropDownsStyle : BaseC1FrameworkStyle
  {
    #region Constructors
    internal DropDownsStyle(BaseThemeProvider provider)
      : base(provider, "DropDownsStyle",
          new StyledPropertyInfo("Form", typeof(FormStyle)),
          new StyledPropertyInfo("List", typeof(ListStyle))
          )
    {
      // Root and Name must stay in step with RulesManagerStyles.DropDowns, because DefaultStyle
      // reads that member of the theme.
      Root = "C1RulesManager\\C1RulesManagerStyles\\DropDowns";

      // The form's default is read lazily through DefaultStyle, so it follows whichever theme is
      // current.
      Form = new FormStyle(provider, "FormStyle" + Name, Root + "\\Form", () => ((DropDownsStyle)DefaultStyle).Form);
      List = new ListStyle(provider);
    }
    #endregion

    #region Form
    /// <summary>
    /// Gets FormStyle containing display attributes that determine
    /// the general appearance of the form dialogs on the screen.
    /// </summary>
    [C1Description("Style.Form", "The FormStyle containing display attributes that determine the general appearance of the form dialogs on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public FormStyle Form
    {
      get { return (FormStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeForm()
    {
      // Only form settings that differ from the theme default are written by the designer.
      return !Form.IsDefault;
    }
    internal void ResetForm()
    {
      Form.Reset();
    }
    #endregion

    #region List
    /// <summary>
    /// Gets ListStyle containing display attributes that determine
    /// the general appearance of the popup lists on the screen.
    /// </summary>
    [C1Description("Style.List", "The ListStyle containing display attributes that determine the general appearance of the popup lists on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ListStyle List
    {
      get { return (ListStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeList()
    {
      return !List.IsDefault;
    }
    internal void ResetList()
    {
      List.Reset();
    }
    #endregion

    #region Misc
    protected override BaseStyle DefaultStyle
    {
      // If ThemeProvider is null this yields null, and the cast then assumes DefaultTheme is a
      // RulesManagerStyles.
      get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).DropDowns; }
    }

    public override BaseStyle Clone()
    {
      BaseStyle clone = new DropDownsStyle(ThemeProvider);
      clone.Copy(this);
      return clone;
    }
    #endregion
  }
}
