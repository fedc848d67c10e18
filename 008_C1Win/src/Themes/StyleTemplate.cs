/*
 * Describes a reusable look for a Style: a background brush provider, border and fore colors,
 * single padding and margin values, and optional nested templates for the hot, pressed,
 * hot-pressed and disabled states. ApplyToStyle copies these values into a Style and goes into the
 * state sub-styles only when asked. ApplyBackground transfers the brush provider's fields.
 */
namespace C1.Win.Themes
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using C1.Framework;

	internal class StyleTemplate
	{
		private BackgroundBrushProvider _background;

		public StyleTemplate(BackgroundBrushProvider bbp, Color borderColor, Color foreColor, int padding, int margins, StyleTemplate hot = null, StyleTemplate pressed = null, StyleTemplate hotPressed = null, StyleTemplate disabled = null)
		{
			this.Background = bbp;
			this.BorderColor = borderColor;
			this.ForeColor = foreColor;
			this.Padding = padding;
			this.Margins = margins;
			this.Hot = hot;
			this.Pressed = pressed;
			this.HotPressed = hotPressed;
			this.Disabled = disabled;
		}

		public BackgroundBrushProvider Background
		{
			get
			{
				// Each read returns a new clone, so callers can't change the stored provider
				// through this property, and every BackColor read clones as well.
				return _background != null ? _background.Clone() : null;
			}
			set
			{
				_background = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return this.Background != null ? this.Background.BackColor : Color.Transparent;
			}
		}

		public Color BorderColor { get; private set; }
		public Color ForeColor { get; private set; }

		public int Padding { get; private set; }
		public int Margins { get; private set; }

		public StyleTemplate Hot { get; private set; }
		public StyleTemplate Pressed { get; private set; }
		public StyleTemplate HotPressed { get; private set; }
		public StyleTemplate Disabled { get; private set; }

		public void ApplyToStyle(Style style, bool applyHot = false, bool applyPressed = false, bool applyHotPressed = false, bool applyDisabled = false)
		{
			ApplyBackground(style, this.Background);
			style.BorderColor = this.BorderColor;
			style.ForeColor = this.ForeColor;
			style.Padding = this.Padding; 
			style.Margins = this.Margins;

			// A state is applied only when its flag is set and its template exists, and a missing
			// sub-style is created empty first. The recursive call uses the default flags, so the
			// states nested inside a state template are never applied.
			if (applyHot && this.Hot != null)
			{
				if (style.Hot == null)
					style.Hot = new Style();

				this.Hot.ApplyToStyle(style.Hot);
			}

			if (applyPressed && this.Pressed != null)
			{
				if (style.Pressed == null)
					style.Pressed = new Style();

				this.Pressed.ApplyToStyle(style.Pressed);
			}
			
			if (applyHotPressed && this.HotPressed != null)
			{
				if (style.HotPressed == null)
					style.HotPressed = new Style();

				this.HotPressed.ApplyToStyle(style.HotPressed);
			}

			if (applyDisabled && this.Disabled != null)
			{
				if (style.Disabled == null)
					style.Disabled = new Style();

				this.Disabled.ApplyToStyle(style.Disabled);
			}
		}

		/// <summary>
		/// A null style is ignored. A null provider sets BackColor to transparent and leaves the
		/// other gradient fields as they were.
		/// </summary>
		public static void ApplyBackground(Style style, BackgroundBrushProvider bbp)
		{
			if (style == null)
				return;

			if (bbp != null)
			{
				style.BackColor = bbp.BackColor;
				style.GradientBlend = bbp.Blend;
				style.BackBrush = bbp.Brush;
				style.GradientCenter = bbp.Center;
				style.GammaCorrection = bbp.GammaCorrection;
				style.BackColor2 = bbp.GradientColor;
				style.GradientMode = bbp.GradientMode;
				style.GradientInterpolationColors = bbp.InterpolationColors;
			}
			else
				style.BackColor = Color.Transparent;
		}
	}
}
