/*
 * Label appearance: padding, margins, border thickness, font, corner radii, and Default and
 * Disabled state styles, all stored by key through the base class. The defaults come from the
 * theme provider's DefaultTheme rather than from a supplied getter. Every ShouldSerialize and
 * Reset therefore casts that theme to LabelStyles. The two child state styles resolve their own
 * defaults from the same-named children of that theme. Clone recreates the instance from the
 * provider and copies the stored values.
 */
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class LabelStyles : InputStyles
	{
		#region Constructors

		#region ** internal
		
		/// <summary>
		/// Seven keys are registered, but only Border, Corners, Default and Disabled have accessors
		/// in this class.
		/// </summary>
		internal LabelStyles(LabelThemeProvider provider) : base(provider, "LabelStyles", @"C1Input\C1Label",
			new StyledPropertyInfo("Padding", typeof(Thickness)), 
			new StyledPropertyInfo("Margins", typeof(Thickness)), 
			new StyledPropertyInfo("Border", typeof(Thickness)), 
			new StyledPropertyInfo("Font", typeof(Font)), 
			new StyledPropertyInfo("Corners", typeof(Corners)), 
			new StyledPropertyInfo("Default", typeof(StateElementStyle)),
			new StyledPropertyInfo("Disabled", typeof(StateElementStyle)))
		{
			Border = Thickness.Empty;
			Corners = Corners.Empty;
			// Root is read after the base constructor has run, to build the child paths under it.
			Default = new StateElementStyle(provider, "Default", Root + @"\Default", () => ((LabelStyles)DefaultStyle).Default);
			Disabled = new StateElementStyle(provider, "Disabled", Root + @"\Disabled", () => ((LabelStyles)DefaultStyle).Disabled);
		}

		#endregion

		#endregion

		#region Properties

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
			// Requires a provider whose DefaultTheme is a LabelStyles. With no provider,
			// DefaultStyle is null and the member access throws.
			return !Equals(Border, ((LabelStyles) DefaultStyle).Border);
		}

		protected void ResetBorder()
		{
			Border = ((LabelStyles) DefaultStyle).Border;
		}

		[C1Description("Style.Corners", "The radii of the element corners.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Corners Corners
		{
			get { return (Corners)GetProperty("Corners"); }
			set
			{
				SetProperty(value, "Corners");
			}
		}

		protected bool ShouldSerializeCorners()
		{
			return !Equals(Corners, ((LabelStyles) DefaultStyle).Corners);
		}

		protected void ResetCorners()
		{
			Corners = ((LabelStyles) DefaultStyle).Corners;
		}

		[C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Default
		{
			get { return (StateElementStyle)GetProperty("Default"); }
			set
			{
				SetProperty(value, "Default");
			}
		}

		protected bool ShouldSerializeDefault()
		{
			return !Default.IsDefault;
		}

		protected void ResetDefault()
		{
			// Resets the child in place rather than assigning a new StateElementStyle.
			Default.Reset();
		}

		[C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Disabled
		{
			get { return (StateElementStyle)GetProperty("Disabled"); }
			set
			{
				SetProperty(value, "Disabled");
			}
		}

		protected bool ShouldSerializeDisabled()
		{
			return !Disabled.IsDefault;
		}

		protected void ResetDisabled()
		{
			Disabled.Reset();
		}

		#endregion

		#region Overrides

		#region ** properties & methods

		/// <summary>
		/// The null-conditional yields null when no provider is attached.
		/// </summary>
		protected override Themes.BaseStyle DefaultStyle => ThemeProvider?.DefaultTheme;

		public override Themes.BaseStyle Clone()
		{
			// The cast throws unless ThemeProvider is a LabelThemeProvider.
			var temp = new LabelStyles((LabelThemeProvider)ThemeProvider);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#endregion
	}
}
