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
    /// Contains the C1RangeSlider display attributes associated with the C1RangeSlider in the normal state.
    /// </summary>
    public class RangeSliderThumbStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Width is an int, while Border and Corners are thickness and corner values shared by all
        /// five states when applied.
        /// </summary>
        internal RangeSliderThumbStyle(RangeSliderThemeProvider provider)
            : base(provider, "RangeSliderThumbStyle", new StyledPropertyInfo[]
        {
            new StyledPropertyInfo("Width", typeof(int)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Corners", typeof(Corners)),
            new StyledPropertyInfo("Default", typeof(StateBarStyle)),
            new StyledPropertyInfo("Hot", typeof(StateBarStyle)),
            new StyledPropertyInfo("Pressed", typeof(StateBarStyle)),
            new StyledPropertyInfo("HotPressed", typeof(StateBarStyle)),
            new StyledPropertyInfo("Disabled", typeof(StateBarStyle))
        })
        {
            // Root must be set before the state styles below, because their paths are built as
            // Root plus the state name.
            Root = @"C1Input\C1RangeSlider\Thumb";
            Width = 0;
            Border = Thickness.Empty;
            Corners = Corners.Empty;
            // Each callback looks up the matching state of the default theme's thumb when it runs,
            // which keeps construction independent of the default theme.
            this.Default = new StateBarStyle(provider, "Default", Root + @"\Default", () =>
            {
                return ((RangeSliderThumbStyle)this.DefaultStyle).Default;
            });
            this.Hot = new StateBarStyle(provider, "Hot", Root + @"\Hot", () =>
            {
                return ((RangeSliderThumbStyle)this.DefaultStyle).Hot;
            });
            this.Pressed = new StateBarStyle(provider, "Pressed", Root + @"\Pressed", () =>
            {
                return ((RangeSliderThumbStyle)this.DefaultStyle).Pressed;
            });
            this.HotPressed = new StateBarStyle(provider, "HotPressed", Root + @"\HotPressed", () =>
            {
                return ((RangeSliderThumbStyle)this.DefaultStyle).HotPressed;
            });
            this.Disabled = new StateBarStyle(provider, "Disabled", Root + @"\Disabled", () =>
            {
                return ((RangeSliderThumbStyle)this.DefaultStyle).Disabled;
            });
        }

        /// <summary>
        /// Gets or sets width of the range slider thumb.
        /// </summary>
        [C1Description("RangeSliderThumbStyle.Width", "Gets or sets width of the range slider thumb.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Width
        {
            get
            {
                return (int)this.GetProperty("Width");
            }
            set
            {
                this.SetProperty(value, "Width");
            }
        }

        /// <summary>
        /// Determines whether the Width property value is changed and needs to be serialized.
        /// </summary>
        /// <returns>True if value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeWidth()
        {
            // Serialization compares the value with the default theme's thumb width, not with the
            // zero assigned in the constructor.
            return !object.Equals(this.Width, ((RangeSliderThumbStyle)this.DefaultStyle).Width);
        }

        /// <summary>
        /// Restores the Width value to its default.
        /// </summary>
        protected void ResetWidth()
        {
            this.Width = ((RangeSliderThumbStyle)this.DefaultStyle).Width;
        }

        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get
            {
                return (Thickness)this.GetProperty("Border");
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
            return !object.Equals(this.Border, ((RangeSliderThumbStyle)this.DefaultStyle).Border);
        }

        /// <summary>
        /// Restores Border to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            this.Border = ((RangeSliderThumbStyle)this.DefaultStyle).Border;
        }

        /// <summary>
        /// Gets or sets the radii of the element corners.
        /// </summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners Corners
        {
            get
            {
                return (Corners)this.GetProperty("Corners");
            }
            set
            {
                this.SetProperty(value, "Corners");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Corners should be serialized.
        /// </summary>
        /// <returns>True if Corners value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeCorners()
        {
            return !object.Equals(this.Corners, ((RangeSliderThumbStyle)this.DefaultStyle).Corners);
        }

        /// <summary>
        /// Restores Corners to its default value.
        /// </summary>
        protected void ResetCorners()
        {
            this.Corners = ((RangeSliderThumbStyle)this.DefaultStyle).Corners;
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
            // IsDefault on the state style decides serialization, so a changed nested value marks
            // the whole state as needing to be written.
            return !this.Default.IsDefault;
        }

        /// <summary>
        /// Restores Default to its default value.
        /// </summary>
        protected void ResetDefault()
        {
            // Resets the existing state style in place; the object that the Default property holds
            // is not replaced.
            this.Default.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// of element on the screen when the cursor is over it.
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Hot
        {
            get
            {
                return (StateBarStyle)this.GetProperty("Hot");
            }
            set
            {
                this.SetProperty(value, "Hot");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Hot should be serialized.
        /// </summary>
        /// <returns>True if Hot value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeHot()
        {
            return !this.Hot.IsDefault;
        }

        /// <summary>
        /// Restores Hot to its default value.
        /// </summary>
        protected void ResetHot()
        {
            this.Hot.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// the pressed element on the screen.
        /// </summary>
        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Pressed
        {
            get
            {
                return (StateBarStyle)this.GetProperty("Pressed");
            }
            set
            {
                this.SetProperty(value, "Pressed");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Pressed should be serialized.
        /// </summary>
        /// <returns>True if Pressed value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializePressed()
        {
            return !this.Pressed.IsDefault;
        }

        /// <summary>
        /// Restores Pressed to its default value.
        /// </summary>
        protected void ResetPressed()
        {
            this.Pressed.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general appearance
        /// of the pressed element on the screen when the cursor is over it.
        /// </summary>
        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle HotPressed
        {
            get
            {
                return (StateBarStyle)this.GetProperty("HotPressed");
            }
            set
            {
                this.SetProperty(value, "HotPressed");
            }
        }

        /// <summary>
        /// Returns a value indicating whether HotPressed should be serialized.
        /// </summary>
        /// <returns>True if HotPressed value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeHotPressed()
        {
            return !this.HotPressed.IsDefault;
        }

        /// <summary>
        /// Restores HotPressed to its default value.
        /// </summary>
        protected void ResetHotPressed()
        {
            this.HotPressed.Reset();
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
        /// Corners and Border come from the thumb itself, so every state shares them unless the
        /// state style's own ApplyToStyle sets them again afterwards.
        /// </summary>
        private void BaseApplyToStyle(C1.Framework.Style dst, BaseC1FrameworkStyle src)
        {
            if (dst != null)
            {
                // These are assigned before src is applied; changing the order would let the thumb
                // values overwrite the per-state values.
                dst.Corners = this.Corners;
                dst.Border = this.Border;
                // src is the state style for this destination.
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
            // A null destination returns false and nothing is applied.
            if (dst == null)
            {
                return false;
            }
            // Base values are applied first, then each state of the thumb is applied to the
            // matching state of dst; any null state on dst is skipped.
            base.ApplyToStyle(dst);

            // default:
            this.BaseApplyToStyle(dst, this.Default);

            // hot:
            this.BaseApplyToStyle(dst.Hot, this.Hot);

            // Pressed:
            this.BaseApplyToStyle(dst.Pressed, this.Pressed);

            // PressedHot:
            this.BaseApplyToStyle(dst.HotPressed, this.HotPressed);

            // disabled:
            this.BaseApplyToStyle(dst.Disabled, this.Disabled);

            return true;
        }

        /// <summary>
        /// Copies the current instance of the RangeSliderThumbStyle class.
        /// This method overrides the base method.
        /// </summary>
        /// <returns>A clone of the RangeSliderThumbStyle class.</returns>
        public override BaseStyle Clone()
        {
            // The copy is built on the same provider, so reset and serialization of the clone
            // compare against the same default theme.
            RangeSliderThumbStyle style = new RangeSliderThumbStyle((RangeSliderThemeProvider)this.ThemeProvider);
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
                // This requires a provider whose default theme is a RangeSliderStyles; with none,
                // reading Thumb throws.
                return ((RangeSliderStyles)this.ThemeProvider?.DefaultTheme).Thumb;
            }
        }
    }
}
