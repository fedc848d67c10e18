/*
 * Holds the theme-backed appearance settings shared by button-like input controls: a border
 * thickness, corner radii and five per-state child styles (Default, Hot, Pressed, HotPressed,
 * Disabled), on top of the padding, margins and font from InputStyles. Every value is read and
 * written through GetProperty and SetProperty under its string name. Each child style gets a path
 * made of the root plus its state name, and a callback that reads the same child from the
 * provider's default theme. The ShouldSerialize and Reset pairs follow the WinForms designer
 * naming convention and compare with, or restore from, that default theme.
 */
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using System.ComponentModel;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The style base class which contains properties for all the buttons controls.
    /// </summary>
    public abstract class ButtonBaseStyles : InputStyles
    {
        /// <summary>
        /// Runs after the InputStyles constructor has stored root and set padding, margins and font
        /// to their empty values; props is passed through unchanged.
        /// </summary>
        internal ButtonBaseStyles(BaseThemeProvider provider, string name, string root, params StyledPropertyInfo[] props) : base(provider, name, root, props)
        {
            // Starts from empty border and corner values, which a theme or the designer can later
            // overwrite through the setters.
            Border = Thickness.Empty;
            Corners = Corners.Empty;

            // Each state child gets the path root plus its state name, so root X gives X\Default,
            // and a lambda that looks up the matching child on the default theme only when it is
            // called, not while this constructor runs.
            Default = new StateElementStyle(provider, "Default", root + "\\Default", () => ((ButtonBaseStyles)DefaultStyle).Default); ;
            Hot = new StateElementStyle(provider, "Hot", root + "\\Hot", () => ((ButtonBaseStyles)DefaultStyle).Hot);
            Pressed = new StateElementStyle(provider, "Pressed", root + "\\Pressed", () => ((ButtonBaseStyles)DefaultStyle).Pressed);
            HotPressed = new StateElementStyle(provider, "HotPressed", root + "\\HotPressed", () => ((ButtonBaseStyles)DefaultStyle).HotPressed);
            Disabled = new StateElementStyle(provider, "Disabled", root + "\\Disabled", () => ((ButtonBaseStyles)DefaultStyle).Disabled);
        }

        /// <summary>
        /// Each element of this control may have a border surrounds it.
        /// The <see cref="Border"/> property gets or sets the border weight.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get => (Thickness)GetProperty("Border");
            set => SetProperty(value, "Border");
        }

        /// <summary>
        /// Border is written out only when it differs from the default theme's value; the
        /// two-argument Equals compares the boxed Thickness values rather than references.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return !Equals(Border, ((ButtonBaseStyles)DefaultStyle).Border);
        }

        /// <summary>
        /// Restores the default theme's border through the setter, so the change goes through
        /// SetProperty like any other edit.
        /// </summary>
        protected void ResetBorder()
        {
            Border = ((ButtonBaseStyles)DefaultStyle).Border;
        }

        /// <summary>
        /// <para>Each element of this control may have a border surrounds it.</para>
        /// <para>The <see cref="Corners"/> property determines the radii of the elements corners.</para>
        /// </summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get => (Corners)GetProperty("Corners");
            set => SetProperty(value, "Corners");
        }

        /// <summary>
        /// Same rule as Border: corner radii are serialized only when they differ from the default
        /// theme.
        /// </summary>
        protected bool ShouldSerializeCorners()
        {
            return !Equals(Corners, ((ButtonBaseStyles)DefaultStyle).Corners);
        }

        protected void ResetCorners()
        {
            Corners = ((ButtonBaseStyles)DefaultStyle).Corners;
        }

        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get => (StateElementStyle)GetProperty("Default");
            set => SetProperty(value, "Default");
        }

        /// <summary>
        /// State children are serialized as content, so the decision is left to the child's own
        /// IsDefault rather than an equality check against the default theme.
        /// </summary>
        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        /// <summary>
        /// Resets the existing child in place instead of replacing it, so the instance and its
        /// default-theme callback from the constructor are kept.
        /// </summary>
        protected void ResetDefault()
        {
            ((BaseStyle)Default).Reset();
        }

        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Hot
        {
            get => (StateElementStyle)GetProperty("Hot");
            set => SetProperty(value, "Hot");
        }

        protected bool ShouldSerializeHot()
        {
            return !Hot.IsDefault;
        }

        protected void ResetHot()
        {
            ((BaseStyle)Hot).Reset();
        }

        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Pressed
        {
            get => (StateElementStyle)GetProperty("Pressed");
            set => SetProperty(value, "Pressed");
        }

        protected bool ShouldSerializePressed()
        {
            return !Pressed.IsDefault;
        }

        protected void ResetPressed()
        {
            ((BaseStyle)Pressed).Reset();
        }

        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle HotPressed
        {
            get => (StateElementStyle)GetProperty("HotPressed");
            set => SetProperty(value, "HotPressed");
        }

        protected bool ShouldSerializeHotPressed()
        {
            return !HotPressed.IsDefault;
        }

        protected void ResetHotPressed()
        {
            ((BaseStyle)HotPressed).Reset();
        }

        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get => (StateElementStyle)GetProperty("Disabled");
            set => SetProperty(value, "Disabled");
        }

        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        protected void ResetDisabled()
        {
            ((BaseStyle)Disabled).Reset();
        }

        /// <summary>
        /// All default-theme lookups in this class go through here; it is null when no
        /// ThemeProvider is set.
        /// </summary>
        protected override BaseStyle DefaultStyle => ThemeProvider?.DefaultTheme;
    }

}
