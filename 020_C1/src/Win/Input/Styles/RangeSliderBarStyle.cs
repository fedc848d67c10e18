namespace C1.Win.Input.Styles
{
    using System;
    using System.Windows.Forms;
    using System.Drawing.Text;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;

    using C1.Framework;
    using C1.Win.Input.Theming;
    using C1.Win.Themes;
    using C1.Win.Input.Localization;

    /// <summary>
    /// Contains the C1RangeSlider display attributes associated with the range slider bar in the selected state.
    /// </summary>
    public class RangeSliderBarStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Border is stored here as an int, not a Thickness as in the common and thumb styles; it
        /// is converted when applied.
        /// </summary>
        internal RangeSliderBarStyle(RangeSliderThemeProvider provider)
            : base(provider, "RangeSliderBarStyle", new StyledPropertyInfo[]
        {
            new StyledPropertyInfo("Border", typeof(int)),
            new StyledPropertyInfo("Thickness", typeof(double)),
            new StyledPropertyInfo("Default", typeof(StateBarStyle)),
            new StyledPropertyInfo("Selected", typeof(StateBarStyle)),
            new StyledPropertyInfo("Disabled", typeof(StateBarStyle))
        })
        {
            // The three state styles are created after Root is set because each builds its own
            // path from Root.
            Root = @"C1Input\C1RangeSlider\Bar";
            Border = 0;
            Thickness = 0;
            // Each state style gets a callback that resolves its default lazily, so the default
            // theme is looked up only when a reset or serialization check runs, not during
            // construction.
            this.Default = new StateBarStyle(provider, "Default", Root + @"\Default", () =>
            {
                return ((RangeSliderBarStyle)this.DefaultStyle).Default;
            });
            this.Selected = new StateBarStyle(provider, "Selected", Root + @"\Selected", () =>
            {
                return ((RangeSliderBarStyle)this.DefaultStyle).Selected;
            });
            this.Disabled = new StateBarStyle(provider, "Disabled", Root + @"\Disabled", () =>
            {
                return ((RangeSliderBarStyle)this.DefaultStyle).Disabled;
            });
        }

        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Border
        {
            get
            {
                return (int)this.GetProperty("Border");
            }
            set
            {
                this.SetProperty(value, "Border");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Border should be serialized.
        /// </summary>
        /// <returns>True if Border value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return !object.Equals(this.Border, ((RangeSliderBarStyle)this.DefaultStyle).Border);
        }

        /// <summary>
        /// Restores Border to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            this.Border = ((RangeSliderBarStyle)this.DefaultStyle).Border;
        }
        
        /// <summary>
        /// Gets or sets the thickness of the range slider bar.
        /// </summary>
        [C1Description("RangeSliderBarStyle.Thickness", "The thickness of the range slider bar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double Thickness
        {
            get
            {
                return (double)this.GetProperty("Thickness");
            }
            set
            {
                this.SetProperty(value, "Thickness");
            }
        }

        /// <summary>
        /// Determines whether the Thickness property value is changed and needs to be serialized.
        /// </summary>
        /// <returns>True if value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeThickness()
        {
            return !object.Equals(this.Thickness, ((RangeSliderBarStyle)this.DefaultStyle).Thickness);
        }

        /// <summary>
        /// Restores the Thickness value to its default.
        /// </summary>
        protected void ResetThickness()
        {
            this.Thickness = ((RangeSliderBarStyle)this.DefaultStyle).Thickness;
        }


        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// of the element in the default state.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Default
        {
            get
            {
                return (StateBarStyle)this.GetProperty("Default");
            }
            set
            {
                this.SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Default should be serialized.
        /// </summary>
        /// <returns>True if Default value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeDefault()
        {
            // State styles are serialized as content and judged by their own IsDefault rather than
            // by reference equality with the default theme's object.
            return !this.Default.IsDefault;
        }

        /// <summary>
        /// Restores Default to its default value.
        /// </summary>
        protected void ResetDefault()
        {
            // Reset clears the existing state style in place instead of replacing it, so
            // references held elsewhere stay valid.
            this.Default.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// the selected area on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the selected area on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Selected
        {
            get
            {
                return (StateBarStyle)this.GetProperty("Selected");
            }
            set
            {
                this.SetProperty(value, "Selected");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Selected should be serialized.
        /// </summary>
        /// <returns>True if Selected value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeSelected()
        {
            return !this.Selected.IsDefault;
        }

        /// <summary>
        /// Restores Selected to its default value.
        /// </summary>
        protected void ResetSelected()
        {
            this.Selected.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// of the disabled element on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Disabled
        {
            get
            {
                return (StateBarStyle)this.GetProperty("Disabled");
            }
            set
            {
                this.SetProperty(value, "Disabled");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Disabled should be serialized.
        /// </summary>
        /// <returns>True if Disabled value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !this.Disabled.IsDefault;
        }

        /// <summary>
        /// Restores Disabled to its default value.
        /// </summary>
        protected void ResetDisabled()
        {
            this.Disabled.Reset();
        }

        /// <summary>
        /// Writes this bar's Border onto the destination before the state style is applied, so a
        /// Border set by the state style takes precedence.
        /// </summary>
        private void BaseApplyToStyle(C1.Framework.Style dst, BaseC1FrameworkStyle src)
        {
            if (dst != null)
            {
                // The int border is cast to Thickness; for example, Border = 2 gives a uniform
                // thickness of 2 on every side, assuming the cast is uniform.
                dst.Border = (Thickness)this.Border;
                // src is the state style that supplies the remaining attributes for this
                // destination.
                src.ApplyToStyle(dst);
            }
        }

        /// <summary>
        /// Applies the properties of this style to the destination style.
        /// This method overrides the base method.
        /// </summary>
        /// <param name="dst">The destination style to copy properties to.</param>
        /// <returns>True if properties are successfully copied, otherwise false.</returns>
        public override bool ApplyToStyle(C1.Framework.Style dst)
        {
            if (dst == null)
            {
                return false;
            }
            // The base values go on first; the Default state is then applied to dst itself and the
            // Disabled state to dst.Disabled, which BaseApplyToStyle skips when null. Selected is
            // not applied here.
            base.ApplyToStyle(dst);

            // default:
            this.BaseApplyToStyle(dst, this.Default);

            // disabled:
            this.BaseApplyToStyle(dst.Disabled, this.Disabled);

            return true;
        }

        /// <summary>
        /// Copies the current instance of the RangeSliderBarStyle class.
        /// This method overrides the base method.
        /// </summary>
        /// <returns>A clone of the RangeSliderBarStyle class.</returns>
        public override BaseStyle Clone()
        {
            // The clone shares the theme provider so that its state styles resolve defaults from
            // the same default theme.
            RangeSliderBarStyle style = new RangeSliderBarStyle((RangeSliderThemeProvider)this.ThemeProvider);
            style.Copy(this);
            return style;
        }

        /// <summary>
        /// Gets the default style for this style.
        /// </summary>
        protected override BaseStyle DefaultStyle
        {
            get
            {
                // Reading Bar needs a provider with a default theme of type RangeSliderStyles;
                // otherwise this throws.
                return ((RangeSliderStyles)this.ThemeProvider?.DefaultTheme).Bar;
            }
        }
  }
}
