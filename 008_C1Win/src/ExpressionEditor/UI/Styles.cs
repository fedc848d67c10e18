/*
 * Two abstract style bases for themed parts of the expression editor, both built on BaseStyle,
 * which stores each value under its property name through GetProperty and SetProperty.
 * BaseItemStyle holds background, text and border colours. BasePropStyle holds padding, margins,
 * background, border thickness and border colour. Each property has ShouldSerialize and Reset
 * methods, which the designer finds by name. They compare with the matching value of DefaultStyle
 * when that is the same kind of style, and with fixed fallbacks otherwise. ApplyToStyle copies the
 * values onto a Framework Style.
 */
using C1.Framework;
using C1.Win.Themes;
using System;
using System.Drawing;
using System.Reflection;

namespace C1.Win.ExpressionEditor.UI
{
    public abstract class BaseItemStyle : BaseStyle
    {
        /// <summary>
        /// Initial values go through the setters, so assigning BackColor here also clears
        /// BackBrushProvider.
        /// </summary>
        internal BaseItemStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props) : base(provider, name, props)
        {
            this.BackColor = Color.White;
            this.ForeColor = Color.Black;
            this.BorderColor = Color.Black;
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [Localization.C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
        public virtual Color BackColor
        {
            // When a brush provider is present it drives the background, so its colour is reported
            // instead of the stored one.
            get
            {
                if (BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;
                return (Color)GetProperty(nameof(BackColor));
            }
            set
            {
                // Assigning a plain colour drops the brush provider, so the getter returns this
                // value afterwards.
                this.BackBrushProvider = null;
                SetProperty(nameof(BackColor), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBackColor()
        {
            // Compared with the default style's BackColor, or with White when there is no default
            // of this type. A white background on a style without such a default is therefore not
            // written out.
            Color value = BackColor;
            return !value.Equals(DefaultBaseItemStyle?.BackColor ?? Color.White);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetBackColor()
        {
            // Restores the value ShouldSerializeBackColor treats as default. The setter has
            // cleared the brush provider, so ShouldSerializeBackColor then returns false.
            BackColor = DefaultBaseItemStyle?.BackColor ?? Color.White;
        }

        [Localization.C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Color ForeColor
        {
            get
            {
                return (Color)GetProperty(nameof(ForeColor));
            }
            set
            {
                SetProperty(nameof(ForeColor), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeForeColor()
        {
            Color value = ForeColor;
            // Black is the fallback default for text colour, matching the value the constructor
            // assigns.
            return !value.Equals(DefaultBaseItemStyle?.ForeColor ?? Color.Black);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetForeColor()
        {
            ForeColor = DefaultBaseItemStyle?.ForeColor ?? Color.Black;
        }

        [Localization.C1Description("Style.BorderColor", "Gets or sets the System.Drawing.Color used to draw the border around the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)GetProperty(nameof(BorderColor));
            }
            set
            {
                SetProperty(nameof(BorderColor), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBorderColor()
        {
            Color value = BorderColor;
            return !value.Equals(DefaultBaseItemStyle?.BorderColor ?? Color.Black);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetBorderColor()
        {
            BorderColor = DefaultBaseItemStyle?.BorderColor ?? Color.Black;
        }

        /// <summary>
        /// Base values are applied first, then the colours here overwrite those on dst.
        /// </summary>
        public override bool ApplyToStyle(Style dst)
        {
            base.ApplyToStyle(dst);
            // The brush and background colour are copied only when dst already has a
            // BackgroundBrushProvider; otherwise dst keeps its own background.
            if (dst.BackBrushProvider is BackgroundBrushProvider provider)
            {
                provider.Copy(this.BackBrushProvider);
                dst.BackColor = this.BackColor;
            }
            dst.ForeColor = this.ForeColor;
            dst.BorderColor = this.BorderColor;
            return true;
        }

        /// <summary>
        /// Null when DefaultStyle is missing or of another type, which sends the ?? fallbacks above
        /// to their fixed colours.
        /// </summary>
        private BaseItemStyle DefaultBaseItemStyle => DefaultStyle as BaseItemStyle;
    }

    public abstract class BasePropStyle : BaseStyle
    {
        /// <summary>
        /// Starts with empty thicknesses, a white background and a black border colour, the same
        /// values the Reset methods fall back to.
        /// </summary>
        internal BasePropStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props) : base(provider, name, props)
        {
            this.Padding = Thickness.Empty;
            this.Margins = Thickness.Empty;
            this.BackColor = Color.White;
            this.Border = Thickness.Empty;
            this.BorderColor = Color.Black;
        }

        [Localization.C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Thickness Padding
        {
            get
            {
                return (Thickness)GetProperty(nameof(Padding));
            }
            set
            {
                SetProperty(nameof(Padding), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializePadding()
        {
            Thickness value = Padding;
            // Thickness.Empty is the fallback default, so empty padding is not serialized unless
            // the default style says otherwise.
            return !value.Equals(DefaultBasePropStyle?.Padding ?? Thickness.Empty);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetPadding()
        {
            Padding = DefaultBasePropStyle?.Padding ?? Thickness.Empty;
        }

        [Localization.C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Thickness Margins
        {
            get
            {
                return (Thickness)GetProperty(nameof(Margins));
            }
            set
            {
                SetProperty(nameof(Margins), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeMargins()
        {
            Thickness value = Margins;
            return !value.Equals(DefaultBasePropStyle?.Margins ?? Thickness.Empty);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetMargins()
        {
            Margins = DefaultBasePropStyle?.Margins ?? Thickness.Empty;
        }

        [Localization.C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Color BackColor
        {
            get
            {
                // As in BaseItemStyle, a brush provider's colour takes precedence over the stored
                // one.
                if (BackBrushProvider != null)
                    return this.BackBrushProvider.BackColor;
                return (Color)GetProperty(nameof(BackColor));
            }
            set
            {
                this.BackBrushProvider = null;
                SetProperty(nameof(BackColor), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBackColor()
        {
            Color value = BackColor;
            return !value.Equals(DefaultBasePropStyle?.BackColor ?? Color.White);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetBackColor()
        {
            BackColor = DefaultBasePropStyle?.BackColor ?? Color.White;
        }

        [Localization.C1Description("Style.Border", "Gets or sets the thickness of the border around the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get
            {
                return (Thickness)GetProperty(nameof(Border));
            }
            set
            {
                SetProperty(nameof(Border), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBorder()
        {
            Thickness value = Border;
            return !value.Equals(DefaultBasePropStyle?.Border ?? Thickness.Empty);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetBorder()
        {
            Border = DefaultBasePropStyle?.Border ?? Thickness.Empty;
        }

        [Localization.C1Description("Style.BorderColor", "Gets or sets the System.Drawing.Color used to draw the border around the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)GetProperty(nameof(BorderColor));
            }
            set
            {
                SetProperty(nameof(BorderColor), value);
            }
        }

        [Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBorderColor()
        {
            Color value = BorderColor;
            return !value.Equals(DefaultBasePropStyle?.BorderColor ?? Color.Black);
        }

        [Obfuscation(Exclude = true)]
        internal void ResetBorderColor()
        {
            BorderColor = DefaultBasePropStyle?.BorderColor ?? Color.Black;
        }

        public override bool ApplyToStyle(Style dst)
        {
            base.ApplyToStyle(dst);
            dst.Padding = this.Padding;
            // Only the margins go through HighDpiHelper.Scale; padding and border thickness are
            // copied unscaled.
            dst.Margins = Util.HighDpiHelper.Scale(this.Margins);
            // The background is copied only when dst already has a BackgroundBrushProvider.
            if (dst.BackBrushProvider is BackgroundBrushProvider provider)
            {
                provider.Copy(this.BackBrushProvider);
                dst.BackColor = this.BackColor;
            }

            dst.Border = this.Border;
            dst.BorderColor = this.BorderColor;
            return true;
        }

        /// <summary>
        /// Null unless DefaultStyle is a BasePropStyle; when null, the fixed defaults above apply.
        /// </summary>
        private BasePropStyle DefaultBasePropStyle => DefaultStyle as BasePropStyle;
    }
}
