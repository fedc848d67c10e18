/*
 * Describes a state glyph by a foreground color and a background color, stored by key, with
 * defaults resolved through a getter given at construction. Reading BackColor prefers
 * BackBrushProvider's color when a provider is set; assigning it clears the provider. ApplyToStyle
 * always copies the foreground color. It copies brush settings and the background only into
 * targets whose brush provider is a BackgroundBrushProvider. Clone rebuilds the style from the
 * same provider, name, root and getter, then copies the values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class StateGlyphStyle : BaseC1FrameworkStyle
	{
		#region Fields

		/// <summary>
		/// Invoked on every DefaultStyle read, feeding the ShouldSerialize/Reset comparisons.
		/// </summary>
		private Func<BaseStyle> _styleGetter;

		#endregion

		#region Constructors

		#region ** internal

		internal StateGlyphStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter) 
			: this(provider, name, root, styleGetter, 
			new StyledPropertyInfo("ForeColor", typeof(Color)), 
			new StyledPropertyInfo("BackColor", typeof(Color)))
		{
		}

		internal StateGlyphStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter,
			params StyledPropertyInfo[] props) : base(provider, name, props)
		{
			_styleGetter = styleGetter;
			Root = root;
			ForeColor = Color.Empty;
			// Assigning through the setter also drops any BackBrushProvider, so both colors start
			// empty.
			BackColor = Color.Empty;
		}

		#endregion

		#endregion

		#region Properties

		#region ** public

		[C1Description("Style.ForeColor", "The System.Drawing.Color used to paint the text.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color ForeColor
		{
			get { return (Color)GetProperty("ForeColor"); }
			set 
			{
				SetProperty(value, "ForeColor");
			}
		}

		protected bool ShouldSerializeForeColor()
		{
			// Default is an 'as' cast of the getter's result, so that result must be a
			// StateGlyphStyle.
			return !Equals(ForeColor, Default.ForeColor);
		}

		protected void ResetForeColor()
		{
			ForeColor = Default.ForeColor;
		}

		[C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color BackColor
		{
			get
			{
				// The stored key is used only while no brush provider is attached.
				if(BackBrushProvider == null)
				{
					return (Color)GetProperty("BackColor");
				}

				return BackBrushProvider.BackColor;
			}
			set
			{
				BackBrushProvider = null;
				SetProperty(value, "BackColor");
			}
		}

		protected bool ShouldSerializeBackColor()
		{
			return !Equals(BackColor, Default.BackColor);
		}

		protected void ResetBackColor()
		{
			BackColor = Default.BackColor;
		}

		#endregion

		#endregion

		#region Overrides

		#region ** methods

		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			if(dst == null)
			{
				return false;
			}

			base.ApplyToStyle(dst);

			// The foreground color is applied unconditionally; no border values exist in this
			// style.
			dst.ForeColor = ForeColor;

			if (dst.BackBrushProvider is BackgroundBrushProvider provider)
			{
				if(BackBrushProvider != null)
				{
					// Copies brush settings into the target's existing provider, then the color is
					// applied last.
					provider.Copy(BackBrushProvider);
				}

				dst.BackColor = BackColor;
			}

			return true;
		}

		public override BaseStyle Clone()
		{
			var temp = new StateGlyphStyle(ThemeProvider, Name, Root, _styleGetter);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#region ** properties

		protected override BaseStyle DefaultStyle => _styleGetter();

		#endregion    

		#endregion

		#region Implementation

		private StateGlyphStyle Default => DefaultStyle as StateGlyphStyle;

		#endregion
	}
}
