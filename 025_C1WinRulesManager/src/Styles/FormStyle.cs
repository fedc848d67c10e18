using System;
using C1.Win.Themes;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using C1.Framework;
using C1.Win.RulesManager.Localization;

namespace C1.Win.RulesManager.Styles
{
	/// <summary>
	/// Represents the Form appearance for state.
	/// </summary>
	public class FormStyle : BaseC1FrameworkStyle
	{
		/// <summary>
		/// Base constructor. It starts every property as empty or zero, so the initial values come
		/// from the theme rather than from fixed colours.
		/// </summary>
		internal FormStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props) : base(provider, name, props)
		{
			Padding = Thickness.Empty;
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
			Line = 0;
			LineColor = Color.Empty;
		}

		/// <summary>
		/// Registers the five styled properties this style exposes. Root is the theme path, and
		/// styleGetter supplies the default style used for serialization and reset.
		/// </summary>
		internal FormStyle(BaseThemeProvider provider, string name, string root, 
			Func<BaseStyle> styleGetter)
			: this(provider, name,
				new StyledPropertyInfo("Padding", typeof(Thickness)),
				new StyledPropertyInfo("BackColor", typeof(Color)),
				new StyledPropertyInfo("BorderColor", typeof(Color)),
				new StyledPropertyInfo("Line", typeof(int)),
				new StyledPropertyInfo("LineColor", typeof(Color)))
		{
			Root = root;
			this.StyleGetter = styleGetter;
		}

		#region Public

		/// <summary>
		/// Gets or sets the thickness of the padding between the element edges and its content.
		/// </summary>
		[C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Thickness Padding
		{
			get { return (Thickness)GetProperty("Padding"); }
			set { SetProperty(value, "Padding"); }
		}
		internal bool ShouldSerializePadding()
		{
			// Padding is written out only when it differs from the default style's value.
			return !Padding.Equals(Default.Padding);
		}
		internal void ResetPadding()
		{
			Padding = Default.Padding;
		}

		/// <summary>
		/// Gets or sets the System.Drawing.Color used to paint the background.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
		public Color BackColor
		{
			// When a background brush provider is present, its colour wins over the stored
			// BackColor property.
			get
			{
				if(BackBrushProvider != null)
					return BackBrushProvider.BackColor;

				return (Color)GetProperty("BackColor");
			}
			set
			{
				// Setting a plain colour drops any brush provider, so the getter then returns the
				// stored value.
				BackBrushProvider = null;
				SetProperty(value, "BackColor");
			}
		}
		internal bool ShouldSerializeBackColor()
		{
			// The comparison uses the getter, so a brush colour that differs from the default also
			// counts as changed.
			return !BackColor.Equals(Default.BackColor);
		}
		internal void ResetBackColor()
		{
			BackColor = Default.BackColor;
		}

		/// <summary>
		/// Gets or sets the System.Drawing.Color used to draw the border around the element.
		/// </summary>
		[C1Description("Style.BorderColor", "Gets or sets the System.Drawing.Color used to draw the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color BorderColor
		{
			get { return (Color)GetProperty("BorderColor"); }
			set { SetProperty(value, "BorderColor"); }
		}
		internal bool ShouldSerializeBorderColor()
		{
			return !BorderColor.Equals(Default.BorderColor);
		}
		internal void ResetBorderColor()
		{
			BorderColor = Default.BorderColor;
		}

		/// <summary>
		/// Gets or sets the thickness of the lines and separators.
		/// </summary>
		[C1Description("Style.Line", "Gets or sets the thickness of the lines and separators.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual int Line
		{
			get { return (int)GetProperty("Line"); }
			set { SetProperty(value, "Line"); }
		}
		internal bool ShouldSerializeLine()
		{
			return !Line.Equals(Default.Line);
		}
		internal void ResetLine()
		{
			Line = Default.Line;
		}

		/// <summary>
		/// Gets or sets the System.Drawing.Color used to draw the lines and separators.
		/// </summary>
		[C1Description("Style.LineColor", "Gets or sets the System.Drawing.Color used to draw the lines and separators.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color LineColor
		{
			get { return (Color)GetProperty("LineColor"); }
			set { SetProperty(value, "LineColor"); }
		}
		internal bool ShouldSerializeLineColor()
		{
			return !LineColor.Equals(Default.LineColor);
		}
		internal void ResetLineColor()
		{
			LineColor = Default.LineColor;
		}

		/// <summary>
		/// See <see cref="BaseStyle.ApplyToStyle"/> for details.
		/// </summary>
		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			// A null destination is rejected with false and nothing is applied.
			if (dst == null)
				return false;

			base.ApplyToStyle(dst);
			// Padding is scaled for high DPI when it is copied, while the stored value stays
			// unscaled.
			dst.Padding = Util.HighDpi.Scale(Padding);
			dst.BorderColor = BorderColor;
			// Background settings are copied only when the destination already uses a
			// BackgroundBrushProvider. Otherwise its back colour is left as it was.
			BackgroundBrushProvider bbp = dst.BackBrushProvider as BackgroundBrushProvider;
			if (bbp != null)
			{
				// The brush is copied before BackColor is assigned.
				bbp.Copy(BackBrushProvider);
				dst.BackColor = BackColor;
			}

			return true;
		}
		#endregion
		/// <summary>
		/// Gets a style that serves as the default FormStyle for this Style.
		/// </summary>
		protected override BaseStyle DefaultStyle
		{
			get
			{
				// The default style is fetched on every access through the getter, never cached.
				return StyleGetter.Invoke();
			}
		}
		/// <summary>
		/// See <see cref="BaseStyle.Clone"/> for details.
		/// </summary>
		public override BaseStyle Clone()
		{
			// The clone shares the same Root and default getter, then copies this style's values
			// into itself.
			var c = new FormStyle(ThemeProvider, Name, Root, StyleGetter);
			c.Copy(this);
			return c;
		}

		FormStyle Default
		{
			get { return DefaultStyle as FormStyle;}
		}

		internal Func<BaseStyle> StyleGetter { get; set; }

		/// <summary>
		/// Copies into the existing brush provider, so BackBrushProvider must be non-null when this
		/// is called.
		/// </summary>
		internal void SetBackBrush(BackgroundBrushProvider bbp)
		{
			BackBrushProvider.Copy(bbp);
		}
	}
}
