using System;
using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.Input.Localization;
using C1.Framework;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Theme style for a button-like element: border, corner radii and one nested state style per
    /// visual state, each resolving its defaults against the style returned by the getter passed
    /// in.
    /// </summary>
    public class ButtonStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Supplies the style that reset and persistence checks compare against; it is called on
        /// every DefaultStyle read, so it may return a different object over time.
        /// </summary>
        private Func<BaseStyle> _styleGetter;

        /// <summary>
        /// The props array names every styled property; each property set below must appear in it,
        /// because the getters and setters look values up by these exact strings.
        /// </summary>
        internal ButtonStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter, params StyledPropertyInfo[] props)
            : base(provider, name, props)
        {
            // Must be set before the state styles are built, since their default lambdas read
            // DefaultStyle through this getter.
            _styleGetter = styleGetter;
            Root = root;
            Border = Thickness.Empty;
            Corners = Corners.Empty;
            // Each state style gets its own path under root, for example "root\Default", and
            // resolves its default lazily from the matching state of DefaultStyle, which must
            // therefore be a ButtonStyle or the cast throws.
            Default = new StateElementStyle(provider, "Default", root + "\\Default", () => ((ButtonStyle)DefaultStyle).Default);
            Hot = new StateElementStyle(provider, "Hot", root + "\\Hot", () => ((ButtonStyle)DefaultStyle).Hot);
            Pressed = new StateElementStyle(provider, "Pressed", root + "\\Pressed", () => ((ButtonStyle)DefaultStyle).Pressed);
            HotPressed = new StateElementStyle(provider, "HotPressed", root + "\\HotPressed", () => ((ButtonStyle)DefaultStyle).HotPressed);
            Disabled = new StateElementStyle(provider, "Disabled", root + "\\Disabled", () => ((ButtonStyle)DefaultStyle).Disabled);
        }

        /// <summary>
        /// Convenience overload that registers the standard property set; the names here must match
        /// the strings used by the property accessors.
        /// </summary>
        internal ButtonStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter)
            : this(provider, name, root, styleGetter,
                    new StyledPropertyInfo("Border", typeof(Thickness)),
                    new StyledPropertyInfo("Corners", typeof(Corners)),
                    new StyledPropertyInfo("Default", typeof(StateElementStyle)),
                    new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
                    new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
                    new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
                    new StyledPropertyInfo("Disabled", typeof(StateElementStyle)))
        {
        }

        #region Properties

        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get { return (Thickness)GetProperty("Border"); }
            set { SetProperty(value, "Border"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeBorder()
        {
            // Border persists only when it differs from the theme default, so the designer writes
            // nothing for untouched values.
            return !Equals(Border, ((ButtonStyle)DefaultStyle).Border);
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetBorder()
        {
            // Resetting copies the default value rather than clearing it, so later changes to the
            // default style are not picked up automatically.
            Border = ((ButtonStyle)DefaultStyle).Border;
        }

        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get { return (Corners)GetProperty("Corners"); }
            set { SetProperty(value, "Corners"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeCorners()
        {
            return !Equals(Corners, ((ButtonStyle)DefaultStyle).Corners);
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetCorners()
        {
            Corners = ((ButtonStyle)DefaultStyle).Corners;
        }

        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get { return (StateElementStyle)GetProperty("Default"); }
            set { SetProperty(value, "Default"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeDefault()
        {
            // Nested state styles report their own default status, so this persists the whole
            // state only if any of its values changed.
            return !Default.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetDefault()
        {
            // Resets in place; the Default instance and its path stay the same.
            Default.Reset();
        }

        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Hot
        {
            get { return (StateElementStyle)GetProperty("Hot"); }
            set { SetProperty(value, "Hot"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeHot()
        {
            return !Hot.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetHot()
        {
            Hot.Reset();
        }

        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Pressed
        {
            get { return (StateElementStyle)GetProperty("Pressed"); }
            set { SetProperty(value, "Pressed"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializePressed()
        {
            return !Pressed.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetPressed()
        {
            Pressed.Reset();
        }

        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle HotPressed
        {
            get { return (StateElementStyle)GetProperty("HotPressed"); }
            set { SetProperty(value, "HotPressed"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeHotPressed()
        {
            return !HotPressed.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetHotPressed()
        {
            HotPressed.Reset();
        }
        
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get { return (StateElementStyle)GetProperty("Disabled"); }
            set { SetProperty(value, "Disabled"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }
        #endregion Properties

        /// <summary>
        /// Copies this style's border and corners onto one drawing style, then lets the state style
        /// apply its own values; a null target is skipped silently, so states the drawing style
        /// lacks are ignored.
        /// </summary>
        private void BaseApplyToStyle(Framework.Style dst, BaseC1FrameworkStyle src)
        {
            if (dst != null)
            {
                // Border and corners are shared by every state, so each state's drawing style
                // receives the same values.
                dst.Corners = Corners;
                dst.Border = Border;
                // Runs after corners and border, so any values the state style applies last take
                // precedence.
                src.ApplyToStyle(dst);
            }
        }

        protected override BaseStyle DefaultStyle
        {
            get
            {
                // Evaluated on each access, never cached.
                return _styleGetter();
            }
        }

        public override BaseStyle Clone()
        {
            // Rebuilding with the same provider, name, root and getter gives the clone identical
            // paths and defaults before Copy overwrites the values.
            ButtonStyle c = new ButtonStyle(ThemeProvider, Name, Root, _styleGetter);
            c.Copy(this);
            return c;
        }

        public override bool ApplyToStyle(Framework.Style dst)
        {
            if (dst == null)
            {
                return false;
            }
            // The base values go first so the per-state calls below can override them on each
            // state target.
            base.ApplyToStyle(dst);
            // The default state writes to dst itself, while the other states write to their
            // sub-styles of dst.
            BaseApplyToStyle(dst, Default);
            BaseApplyToStyle(dst.Hot, Hot);
            BaseApplyToStyle(dst.Pressed, Pressed);
            BaseApplyToStyle(dst.HotPressed, HotPressed);
            BaseApplyToStyle(dst.Disabled, Disabled);
            return true;
        }
    }
}
