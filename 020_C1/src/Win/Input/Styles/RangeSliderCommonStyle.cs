namespace C1.Win.Input.Styles
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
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
    /// Contains the C1RangeSlider display attributes associated with the range slider in the normal state.
    /// </summary>
    public class RangeSliderCommonStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Each StyledPropertyInfo entry names a property stored through GetProperty and
        /// SetProperty; the name string must match the one used by the accessor, or that accessor
        /// reads or writes an unregistered key.
        /// </summary>
        internal RangeSliderCommonStyle(RangeSliderThemeProvider provider)
            : base(provider, "RangeSliderCommonStyle", new StyledPropertyInfo[]
            {
                new StyledPropertyInfo("Padding", typeof(Thickness)),
                new StyledPropertyInfo("Margins", typeof(Thickness)),
                new StyledPropertyInfo("BackColor", typeof(Color)),
                new StyledPropertyInfo("BorderColor", typeof(Color)),
                new StyledPropertyInfo("Border", typeof(Thickness)),
                new StyledPropertyInfo("Corners", typeof(Corners))
            })
        {
            // Root is the path under which this style's values are grouped in a theme; like the bar
            // and thumb styles, it sits under the range slider's path.
            Root = @"C1Input\C1RangeSlider\Common";

            // Every registered property is given an empty value here, so a new instance starts
            // blank and only takes real values from a theme or from Copy.
            Padding = Thickness.Empty;
            Margins = Thickness.Empty;
            BackColor = Color.Empty;
            BorderColor = Color.Empty;
            Border = Thickness.Empty;
            Corners = Corners.Empty;
        }

        /// <summary>
        /// Gets or sets the thickness of the padding between the element edges and its content.
        /// </summary>
        [C1Description("Style.Padding", "The thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Padding
        {
            get
            {
                return (Thickness)this.GetProperty("Padding");
            }
            set
            {
                this.SetProperty(value, "Padding");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Padding should be serialized.
        /// </summary>
        /// <returns>True if padding value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializePadding()
        {
            // Serialization compares against the matching style of the provider's default theme,
            // so only values that differ from that theme are written out.
            return !object.Equals(this.Padding, ((RangeSliderCommonStyle)this.DefaultStyle).Padding);
        }

        /// <summary>
        /// Restores Padding to its default value.
        /// </summary>
        protected void ResetPadding()
        {
            // Reset copies the value from the default theme's style rather than from the empty
            // value the constructor assigns.
            this.Padding = ((RangeSliderCommonStyle)this.DefaultStyle).Padding;
        }

        /// <summary>
        /// Gets or sets the thickness of the margins around the element.
        /// </summary>
        [C1Description("Style.Margins", "The thickness of the margins around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Margins
        {
            get
            {
                return (Thickness)this.GetProperty("Margins");
            }
            set
            {
                this.SetProperty(value, "Margins");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Margins should be serialized.
        /// </summary>
        /// <returns>True if Margins value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeMargins()
        {
            return !object.Equals(this.Margins, ((RangeSliderCommonStyle)this.DefaultStyle).Margins);
        }

        /// <summary>
        /// Restores Margins to its default value.
        /// </summary>
        protected void ResetMargins()
        {
            this.Margins = ((RangeSliderCommonStyle)this.DefaultStyle).Margins;
        }

        /// <summary>
        /// Returns or sets the System.Drawing.Color used to paint the background.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        public Color BackColor
        {
            get
            {
                // When a brush provider is attached, the color is read from it, so the stored
                // BackColor value is hidden until the provider is cleared.
                if (this.BackBrushProvider != null)
                {
                    return this.BackBrushProvider.BackColor;
                }

                return (Color)this.GetProperty("BackColor");
            }
            set
            {
                // Setting a plain color drops the brush provider first; without this the getter
                // would keep returning the provider's color and the new value would appear to be
                // ignored.
                this.BackBrushProvider = null;
                this.SetProperty(value, "BackColor");
            }
        }

        /// <summary>
        /// Determines whether the BackColor property value is changed and needs to be serialized.
        /// </summary>
        /// <returns>True if value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeBackColor()
        {
            // Because the BackColor getter may read from the brush provider, this comparison can
            // report a change even when the stored color equals the default.
            return !object.Equals(this.BackColor, ((RangeSliderCommonStyle)this.DefaultStyle).BackColor);
        }

        /// <summary>
        /// Restores the BackColor value to its default.
        /// </summary>
        protected void ResetBackColor()
        {
            this.BackColor = ((RangeSliderCommonStyle)this.DefaultStyle).BackColor;
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Color used to draw the border around the element.
        /// </summary>
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)this.GetProperty("BorderColor");
            }
            set
            {
                this.SetProperty(value, "BorderColor");
            }
        }

        /// <summary>
        /// Returns a value indicating whether BorderColor should be serialized.
        /// </summary>
        /// <returns>True if BorderColor value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeBorderColor()
        {
            return !object.Equals(this.BorderColor, ((RangeSliderCommonStyle)this.DefaultStyle).BorderColor);
        }

        /// <summary>
        /// Restores BorderColor to its default value.
        /// </summary>
        protected void ResetBorderColor()
        {
            this.BorderColor = ((RangeSliderCommonStyle)this.DefaultStyle).BorderColor;
        }

        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Border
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
        /// Determines whether the Border property value is changed and needs to be serialized.
        /// </summary>
        /// <returns>True if value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return !object.Equals(this.Border, ((RangeSliderCommonStyle)this.DefaultStyle).Border);
        }

        /// <summary>
        /// Restores the Border value to its default.
        /// </summary>
        protected void ResetBorder()
        {
            this.Border = ((RangeSliderCommonStyle)this.DefaultStyle).Border;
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
            return !object.Equals(this.Corners, ((RangeSliderCommonStyle)this.DefaultStyle).Corners);
        }

        /// <summary>
        /// Restores Corners to its default value.
        /// </summary>
        protected void ResetCorners()
        {
            this.Corners = ((RangeSliderCommonStyle)this.DefaultStyle).Corners;
        }

        /// <summary>
        /// Applies the properties of this style to the destination style.
        /// This method overrides the base method.
        /// </summary>
        /// <param name="dst">The destination style to copy properties to.</param>
        /// <returns>True if properies are successfully copied, otherwise false.</returns>
        public override bool ApplyToStyle(Framework.Style dst)
        {
            // A null destination yields false instead of an exception, and nothing is copied.
            if (dst == null)
            {
                return false;
            }
            // The base values are applied first, so the assignments below overwrite any of the
            // same properties the base sets.
            base.ApplyToStyle(dst);

            dst.Padding = this.Padding;
            dst.Margins = this.Margins;
            dst.Corners = this.Corners;
            dst.Border = this.Border;
            dst.BorderColor = this.BorderColor;

            // Background is copied only when the destination already owns a
            // BackgroundBrushProvider; otherwise both the brush and BackColor are left unchanged
            // on the destination.
            BackgroundBrushProvider bbp = dst.BackBrushProvider as BackgroundBrushProvider;
            if (bbp != null)
            {
                if (this.BackBrushProvider != null)
                {
                    // The brush settings are copied into the destination's own provider instead of
                    // sharing this style's provider instance.
                    bbp.Copy(this.BackBrushProvider);
                }
                // BackColor is assigned after the brush copy, so the destination ends up with this
                // style's color even when the brush provider supplied one.
                dst.BackColor = this.BackColor;
            }

            return true;
        }

        /// <summary>
        /// Copies the current instance of the RangeSliderCommonStyle class.
        /// This method overrides the base method.
        /// </summary>
        /// <returns>A clone of the RangeSliderCommonStyle class.</returns>
        public override BaseStyle Clone()
        {
            // The clone is built with the same theme provider, so its DefaultStyle still resolves
            // to the same default theme, and Copy then carries over the values.
            RangeSliderCommonStyle style = new RangeSliderCommonStyle((RangeSliderThemeProvider)this.ThemeProvider);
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
                // The null-conditional guards only a missing provider; with no provider, the cast
                // gives null and reading Common throws, so serialization and reset need a
                // provider.
                return ((RangeSliderStyles)this.ThemeProvider?.DefaultTheme).Common;
            }
        }
    }
}
