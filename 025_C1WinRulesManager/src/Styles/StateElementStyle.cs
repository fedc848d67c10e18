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
	/// Represents the Element appearance for state.
	/// </summary>
	public class StateElementStyle : BaseC1FrameworkStyle
	{
		/// <summary>
		/// All colours start empty, so unset values remain distinguishable from explicit ones.
		/// </summary>
		internal StateElementStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props) : base(provider, name, props)
		{
			ForeColor = Color.Empty;
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
		}

		/// <summary>
		/// Per-state colours for an element. The default values come from styleGetter, usually the
		/// same state of the parent's default style.
		/// </summary>
		internal StateElementStyle(BaseThemeProvider provider, string name, string root, 
			Func<BaseStyle> styleGetter)
			: this(provider, name, 
				new StyledPropertyInfo("ForeColor", typeof(Color)),
				new StyledPropertyInfo("BackColor", typeof(Color)),
				new StyledPropertyInfo("BorderColor", typeof(Color))
			)
		{
			Root = root;
			this.StyleGetter = styleGetter;
		}
		#region Public
		/// <summary>
		/// Gets or sets the System.Drawing.Color used to paint the text.
		/// </summary>
		[C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color ForeColor
		{
			get { return (Color)GetProperty("ForeColor"); }
			set { SetProperty(value, "ForeColor"); }
		}
		internal bool ShouldSerializeForeColor()
		{
			// ForeColor is serialized only when it differs from the default state's colour.
			return !ForeColor.Equals(Default.ForeColor);
		}
		internal void ResetForeColor()
		{
			ForeColor = Default.ForeColor;
		}

		/// <summary>
		/// Gets or sets the System.Drawing.Color used to paint the background.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
		public Color BackColor
		{
			get
			{
				// When a brush provider is set, its colour is reported instead of the stored
				// property.
				if (BackBrushProvider != null)
					return BackBrushProvider.BackColor;

				return (Color)GetProperty("BackColor");
			}
			set
			{
				// Assigning a plain colour removes any brush provider.
				BackBrushProvider = null;
				SetProperty(value, "BackColor");
			}
		}
		internal bool ShouldSerializeBackColor()
		{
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
		/// See <see cref="BaseStyle.ApplyToStyle"/> for details.
		/// </summary>
		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			// Returns false for a null destination without changing anything.
			if (dst == null)
				return false;

			base.ApplyToStyle(dst);
			dst.BorderColor = BorderColor;
			dst.ForeColor = ForeColor;
			// The background brush and BackColor are applied only when the destination already
			// owns a BackgroundBrushProvider.
			BackgroundBrushProvider bbp = dst.BackBrushProvider as BackgroundBrushProvider;
			if (bbp != null)
			{
				bbp.Copy(BackBrushProvider);
				dst.BackColor = BackColor;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Gets a style that serves as the default StateElementStyle for this Style.
		/// </summary>
		protected override BaseStyle DefaultStyle
		{
			get
			{
				return StyleGetter.Invoke();
			}
		}
		/// <summary>
		/// See <see cref="BaseStyle.Clone"/> for details.
		/// </summary>
		public override BaseStyle Clone()
		{
			// The clone casts ThemeProvider to RulesThemeProvider, so the provider must be of that
			// type.
			var c = new StateElementStyle((RulesThemeProvider)ThemeProvider, Name, Root, StyleGetter);
			c.Copy(this);
			return c;
		}
		StateElementStyle Default
		{
			get
			{
				return DefaultStyle as StateElementStyle;
			}
		}

		/// <summary>
		/// Copies into the current provider, which must not be null here.
		/// </summary>
		internal void SetBackBrush(BackgroundBrushProvider bbp)
		{
			BackBrushProvider.Copy(bbp);
		}
		internal Func<BaseStyle> StyleGetter { get; private set; }
	}
}
