/*
 * Holds a themable drop-down appearance made of background color, border color and border
 * thickness, each stored under a string key registered in the constructor and read or written
 * through GetProperty/SetProperty. Defaults are not kept here: they are fetched on demand through
 * the getter passed at construction, and the ShouldSerialize/Reset pairs compare against or copy
 * from that default. ApplyToStyle pushes the values onto a framework Style. Clone rebuilds an
 * instance with the same provider, name, root and getter, then copies the stored values across.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class DropDownStyle : BaseC1FrameworkStyle
	{
		#region Fields

		/// <summary>
		/// Invoked on every read of DefaultStyle, so the default follows whatever the getter
		/// returns at that moment rather than at construction.
		/// </summary>
		private readonly Func<BaseStyle> _styleGetter;

		#endregion

		#region Constructors

		internal DropDownStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter,
			params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
			_styleGetter = styleGetter;
			Root = root;
			// Assigning BackColor here also clears BackBrushProvider through the setter, so a new
			// instance starts without a brush provider.
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
			Border = Thickness.Empty;
		}

		internal DropDownStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter) :
			this(provider, name, root, styleGetter,
				new StyledPropertyInfo("BackColor", typeof(Color)),
				new StyledPropertyInfo("BorderColor", typeof(Color)),
				new StyledPropertyInfo("Border", typeof(Thickness)))
		{
		}

		#endregion

		#region Properties

		#region ** public

		[C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color BackColor
		{
			get
			{
				// A brush provider, when present, overrides the stored color. Because the setter
				// clears the provider, assigning a color makes the stored value visible again.
				return BackBrushProvider == null ? (Color)GetProperty("BackColor") : BackBrushProvider.BackColor;
			}
			set
			{
				BackBrushProvider = null;
				SetProperty(value, "BackColor");
			}
		}

		protected bool ShouldSerializeBackColor()
		{
			// The getter must yield a DropDownStyle here, because Default is an 'as' cast. A color
			// equal to the default's is not written out.
			return !Equals(BackColor, Default.BackColor);
		}

		protected void ResetBackColor()
		{
			BackColor = Default.BackColor;
		}

		[C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color BorderColor
		{
			get { return (Color)GetProperty("BorderColor"); }
			set
			{
				SetProperty(value, "BorderColor");
			}
		}

		protected bool ShouldSerializeBorderColor()
		{
			return !Equals(BorderColor, Default.BorderColor);
		}

		protected void ResetBorderColor()
		{
			BorderColor = Default.BorderColor;
		}

		[C1Description("Style.Border", "The thickness of the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Thickness Border
		{
			get { return (Thickness)GetProperty("Border"); }
			set
			{
				SetProperty(value, "Border");
			}
		}

		protected bool ShouldSerializeBorder()
		{
			return !Equals(Border, Default.Border);
		}

		protected void ResetBorder()
		{
			Border = Default.Border;
		}

		#endregion

		#endregion

		#region Overrides

		#region ** methods

		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			if (dst == null)
			{
				return false;
			}

			base.ApplyToStyle(dst);

			dst.Border = Border;
			dst.BorderColor = BorderColor;

			// Border and border color are copied every time. The background is copied only when
			// the target's brush provider is a BackgroundBrushProvider; otherwise the target keeps
			// its own background.
			var bp = dst.BackBrushProvider as BackgroundBrushProvider;

			if (bp != null)
			{
				if (BackBrushProvider != null)
				{
					// Brush settings are copied into the target's existing provider instead of
					// replacing it. The color is applied afterwards.
					bp.Copy(BackBrushProvider);
				}

				dst.BackColor = BackColor;
			}

			return true;
		}

		public override BaseStyle Clone()
		{
			// The short constructor registers the same three keys, so Copy has slots to fill.
			var temp = new DropDownStyle(ThemeProvider, Name, Root, _styleGetter);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#region ** properties

		protected override BaseStyle DefaultStyle => _styleGetter();

		#endregion  

		#endregion

		#region Implementation

		private DropDownStyle Default => DefaultStyle as DropDownStyle;

		#endregion
	}
}
