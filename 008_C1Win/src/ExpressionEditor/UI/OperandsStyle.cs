using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.Themes;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Style of the operator buttons of the panel, with their hot, pressed and hot-pressed states.
	/// </summary>
	public class OperandsStyle : BaseOperandsStyle
	{
		internal OperandsStyle(PanelThemeProvider provider)
			: base(provider, "Operands",
			new StyledPropertyInfo("BackColor", typeof(Color)),
			new StyledPropertyInfo("ForeColor", typeof(Color)),
			new StyledPropertyInfo("BorderColor", typeof(Color)),
			new StyledPropertyInfo("Border", typeof(Thickness)),
			new StyledPropertyInfo("Hot", typeof(BaseOperandsStyle)),
			new StyledPropertyInfo("Pressed", typeof(BaseOperandsStyle)),
			new StyledPropertyInfo("HotPressed", typeof(BaseOperandsStyle)))
		{
			Border = new Thickness(1);
			BorderColor = Color.Gray;
			SetProperty("Hot", new BaseOperandsStyle(provider, Name + "\\Hot") { BackColor = Color.LightBlue });
			SetProperty("Pressed", new BaseOperandsStyle(provider, Name + "\\Pressed") { BackColor = Color.SteelBlue });
			SetProperty("HotPressed", new BaseOperandsStyle(provider, Name + "\\HotPressed") { BackColor = Color.SteelBlue });
		}

		/// <summary>Gets or sets the thickness of the border around the button.</summary>
		[C1Description("Style.Border", "Gets or sets the thickness of the border around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Thickness Border
		{
			get { return (Thickness)GetProperty("Border"); }
			set { SetProperty("Border", value); }
		}

		/// <summary>Gets or sets the style of a button under the mouse.</summary>
		[C1Description("Style.Hot", "Gets or sets the style to be used when the element is hot.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseOperandsStyle Hot
		{
			get { return (BaseOperandsStyle)GetProperty("Hot"); }
			set { UpdateStyle("Hot", value); }
		}

		/// <summary>Gets or sets the style of a pressed button.</summary>
		[C1Description("Style.Pressed", "Gets or sets the style to be used when the element is pressed.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseOperandsStyle Pressed
		{
			get { return (BaseOperandsStyle)GetProperty("Pressed"); }
			set { UpdateStyle("Pressed", value); }
		}

		/// <summary>Gets or sets the style of a pressed button under the mouse.</summary>
		[C1Description("Style.HotPressed", "Gets or sets the style to be used when the element is hot and pressed.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseOperandsStyle HotPressed
		{
			get { return (BaseOperandsStyle)GetProperty("HotPressed"); }
			set { UpdateStyle("HotPressed", value); }
		}

		public override C1.Win.Themes.BaseStyle Clone()
		{
			var style = new OperandsStyle((PanelThemeProvider)ThemeProvider);
			style.Copy(this);
			return style;
		}

		/// <summary>Applies the style and its states to an element style.</summary>
		public override bool ApplyToStyle(C1.Framework.Style dst)
		{
			base.ApplyToStyle(dst);
			dst.Border = Border;
			dst.Hot = dst.Hot ?? new C1.Framework.Style();
			Hot.ApplyToStyle(dst.Hot);
			dst.Pressed = dst.Pressed ?? new C1.Framework.Style();
			Pressed.ApplyToStyle(dst.Pressed);
			dst.HotPressed = dst.HotPressed ?? new C1.Framework.Style();
			HotPressed.ApplyToStyle(dst.HotPressed);
			return true;
		}
	}
}
