using System.Drawing;

using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using System.ComponentModel;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The style base class which contains properties for all the check box controls.
    /// </summary>
    public abstract class CheckBoxBaseStyles : InputStyles
    {

        /// <summary>
        /// Check box styles declare their own property list, which has no Border or Corners. Normal
        /// and Button are the two appearances, and each has its own child style type.
        /// </summary>
        internal CheckBoxBaseStyles(BaseThemeProvider provider, string name, string root) : base(provider, name, root,
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Normal", typeof(CheckBoxStyle)),
            new StyledPropertyInfo("Button", typeof(ButtonStyle)))
        {
            // The child style falls back lazily to the default theme's Normal style. Its path is
            // root\Normal.
            Normal = new CheckBoxStyle(provider, "Normal", root + "\\Normal", () =>((CheckBoxBaseStyles)DefaultStyle).Normal);
            Button = new ButtonStyle(provider, "Button", root + "\\Button", () => ((CheckBoxBaseStyles)DefaultStyle).Button);
        }

        /// <summary>
        /// The style which contains display attributes that determine the general appearance of the element in the normal appearance.
        /// </summary>
        [C1Description("CheckBoxBaseStyles.Normal", "The style containing display attributes that determine the general appearance of the element in the normal appearance.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxStyle Normal
        {
            get => (CheckBoxStyle)GetProperty("Normal");
            set => SetProperty(value, "Normal");
        }

        protected bool ShouldSerializeNormal()
        {
            // The designer serializes only when the Normal style no longer matches its default.
            return !Normal.IsDefault;
        }

        protected void ResetNormal()
        {
            ((BaseStyle)Normal).Reset();
        }

        /// <summary>
        /// The style which contains display attributes that determine the general appearance of the element in the button appearance.
        /// </summary>
        [C1Description("CheckBoxBaseStyles.Button", "The style containing display attributes that determine the general appearance of the element in the button appearance.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Button
        {
            get => (ButtonStyle)GetProperty("Button");
            set => SetProperty(value, "Button");
        }

        protected bool ShouldSerializeButton()
        {
            return !Button.IsDefault;
        }

        /// <summary>
        /// The child is reset in place, so the Normal and Button instances keep their identity.
        /// </summary>
        protected void ResetButton()
        {
            ((BaseStyle)Button).Reset();
        }

        /// <summary>
        /// Fallbacks for Normal and Button come from here. It is null when ThemeProvider is null.
        /// </summary>
        protected override BaseStyle DefaultStyle => ThemeProvider?.DefaultTheme;
    }

}
