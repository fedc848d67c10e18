/*
 * Describes the look of text boxes in the rules manager: a font plus six state sub-styles and a
 * drop-down button style, each kept in the base class's named property store. Each sub-style falls
 * back to the matching sub-style of the default theme's TextBoxes through a lambda read on demand.
 * ApplyToStyle copies the shared settings and the state styles onto a framework Style, mapping
 * Selected to Pressed and HotSelected to HotPressed. The ShouldSerialize and Reset pairs let the
 * designer persist only values that differ from the defaults.
 */
using C1.Framework;
using C1.Win.Themes;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using C1.Win.RulesManager.Localization;

namespace C1.Win.RulesManager.Styles
{
	/// <summary>
	/// Defines formatting options for <see cref="C1.Win.RulesManager.C1RulesManager"/> elements.
	/// </summary>
	public class TextBoxStyle : BaseElementStyle
	{
		/// <summary>
		/// The list gives the name and type of every styled property the base class stores; these
		/// names must match the strings passed to GetProperty and SetProperty below.
		/// </summary>
		internal TextBoxStyle(RulesThemeProvider provider)
			: base(provider, "TextBoxStyle",
					new StyledPropertyInfo[]{
						new StyledPropertyInfo("Border", typeof(Thickness)),
						new StyledPropertyInfo("Padding", typeof(Thickness)),
						new StyledPropertyInfo("Margins", typeof(Thickness)),
						new StyledPropertyInfo("Corners", typeof(Corners)),
						new StyledPropertyInfo("Font", typeof(Font)),
						new StyledPropertyInfo("Default", typeof(StateElementStyle)),
						new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
						new StyledPropertyInfo("Selected", typeof(StateElementStyle)),
						new StyledPropertyInfo("HotSelected", typeof(StateElementStyle)),
						new StyledPropertyInfo("Disabled", typeof(StateElementStyle)),
						new StyledPropertyInfo("Invalid", typeof(StateElementStyle)),
						new StyledPropertyInfo("Button", typeof(ClickableElementStyle)),
					 })
		{
			// Root must be set before the sub-styles are built, since each takes Root plus its own
			// state as its path, e.g. Root followed by \Hot.
			Root = "C1RulesManager\\C1RulesManagerStyles\\TextBoxes";

			Font = null;

			// Each lambda reads DefaultStyleInternal when it is called, not now, so the fallback
			// comes from the default theme current at that time.
			Default = new StateElementStyle(provider, "Default" + this.Name, Root + "\\Default", () => DefaultStyleInternal.Default);
			Hot = new StateElementStyle(provider, "Hot" + this.Name, Root + "\\Hot", () => DefaultStyleInternal.Hot);
			Selected = new StateElementStyle(provider, "Selected" + this.Name, Root + "\\Selected", () => DefaultStyleInternal.Selected);
			HotSelected = new StateElementStyle(provider, "HotSelected" + this.Name, Root + "\\HotSelected", () => DefaultStyleInternal.HotSelected);
			Disabled = new StateElementStyle(provider, "Disabled" + this.Name, Root + "\\Disabled", () => DefaultStyleInternal.Disabled);
			Invalid = new StateElementStyle(provider, "Invalid" + this.Name, Root + "\\Invalid", () => DefaultStyleInternal.Invalid);
			Button = new ClickableElementStyle(provider, "Button" + this.Name, Root + "\\Button", () => DefaultStyleInternal.Button);
		}

		#region Properties

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Font"]/*' />
		[C1Description("Style.Font", "Gets or sets text font of element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font Font
		{
			// GetProperty returns a nullable object; the '!' and the cast rely on the stored value
			// having this type.
			get { return (Font)(GetProperty("Font")!); }
			set { SetProperty(value, "Font"); }
		}

		/// <summary>
		/// Follows the designer's ShouldSerialize naming pattern: the font is written only when it
		/// differs from the default theme's text box font, and object.Equals also covers either
		/// side being null.
		/// </summary>
		internal bool ShouldSerializeFont()
		{
			return !object.Equals(Font, DefaultStyleInternal.Font);
		}

		internal void ResetFont()
		{
			// Resets by copying the default theme's font into this style rather than clearing it.
			Font = DefaultStyleInternal.Font!;
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Default"]/*' />
		[C1Description("Style.Default", "Gets style containing display attributes that determine the general appearance of the element in the default state.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Default
		{
			get { return (StateElementStyle)(GetProperty("Default")!); }
			set { SetProperty(value, "Default"); }
		}

		/// <summary>
		/// Each state sub-style is persisted only when it holds non-default values, and Reset acts
		/// on the existing sub-style instead of assigning a new one, so the same object stays
		/// attached to the property.
		/// </summary>
		internal bool ShouldSerializeDefault()
		{
			return !Default.IsDefault;
		}

		internal void ResetDefault()
		{
			Default.Reset();
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Hot"]/*' />
		[C1Description("Style.Hot", "Gets style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Hot
		{
			get { return (StateElementStyle)(GetProperty("Hot")!); }
			set { SetProperty(value, "Hot"); }
		}

		internal bool ShouldSerializeHot()
		{
			return !Hot.IsDefault;
		}

		internal void ResetHot()
		{
			Hot.Reset();
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Selected"]/*' />
		[C1Description("Style.Selected", "Gets style containing display attributes that determine the general appearance of the element when it is selected.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Selected
		{
			get { return (StateElementStyle)(GetProperty("Selected")!); }
			set { SetProperty(value, "Selected"); }
		}

		internal bool ShouldSerializeSelected()
		{
			return !Selected.IsDefault;
		}

		internal void ResetSelected()
		{
			Selected.Reset();
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="HotSelected"]/*' />
		[C1Description("Style.HotSelected", "Gets style containing display attributes that determine the general appearance of the element when it is selected and the cursor is over it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle HotSelected
		{
			get { return (StateElementStyle)(GetProperty("HotSelected")!); }
			set { SetProperty(value, "HotSelected"); }
		}

		internal bool ShouldSerializeHotSelected()
		{
			return !HotSelected.IsDefault;
		}

		internal void ResetHotSelected()
		{
			HotSelected.Reset();
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Disabled"]/*' />
		[C1Description("Style.Disabled", "Gets style containing display attributes that determine the general appearance of the element when it is disabled.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Disabled
		{
			get { return (StateElementStyle)(GetProperty("Disabled")!); }
			set { SetProperty(value, "Disabled"); }
		}

		internal bool ShouldSerializeDisabled()
		{
			return !Disabled.IsDefault;
		}

		internal void ResetDisabled()
		{
			Disabled.Reset();
		}

		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Invalid"]/*' />
		[C1Description("Style.Default", "Gets style containing display attributes that determine the general appearance of the element when it contains an invalid value.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateElementStyle Invalid
		{
			get { return (StateElementStyle)(GetProperty("Invalid")!); }
			set { SetProperty(value, "Invalid"); }
		}

		internal bool ShouldSerializeInvalid()
		{
			return !Invalid.IsDefault;
		}

		internal void ResetInvalid()
		{
			Invalid.Reset();
		}


		/// <include file='.\Docs\TextBoxStyle.xml' path='DocRoot/Member[@name="Button"]/*' />
		[C1Description("Style.Button", "Gets style containing display attributes that determine the general appearance of the drop down button.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClickableElementStyle Button
		{
			get { return (ClickableElementStyle)(GetProperty("Button")!); }
			set { SetProperty(value, "Button"); }
		}

		internal bool ShouldSerializeButton()
		{
			return !Button.IsDefault;
		}

		internal void ResetButton()
		{
			Button.Reset();
		}

		#endregion

		#region ApplyToStyle

		/// <summary>
		/// Applies element style settings to <see cref="C1.Framework.Style"/> class.
		/// </summary>
		/// <param name="dst"><see cref="C1.Framework.Style"/> object to which style settings are applied.</param>		
		/// <returns>True in success; otherwise, false.</returns>
		public override bool ApplyToStyle(Style dst)
		{
			// A null target reports false and changes nothing.
			if (dst == null)
			{
				return false;
			}

			// The shared settings are written before each state's own values, so the state values
			// land last on the same slot.
			BaseApplyToStyle(dst);

			// The Default state has no separate slot and writes straight onto dst.
			Default.ApplyToStyle(dst);
			// A state slot the target lacks is skipped, so targets without Hot, Pressed,
			// HotPressed or Disabled only receive the slots they have.
			if (dst.Hot != null)
			{
				BaseApplyToStyle(dst.Hot);
				Hot.ApplyToStyle(dst.Hot);
			}

			// Selected is written to the Pressed slot, and HotSelected below goes to HotPressed.
			if (dst.Pressed != null)
			{
				BaseApplyToStyle(dst.Pressed);
				Selected.ApplyToStyle(dst.Pressed);
			}

			if (dst.HotPressed != null)
			{
				BaseApplyToStyle(dst.HotPressed);
				HotSelected.ApplyToStyle(dst.HotPressed);
			}

			if (dst.Disabled != null)
			{
				BaseApplyToStyle(dst.Disabled);
				Disabled.ApplyToStyle(dst.Disabled);			
			}
			// Invalid and Button are not applied here; true is returned whenever dst is non-null.
			return true;
		}
		/// <summary>
		/// Applies general style settings to <see cref="C1.Framework.Style"/> class.
		/// </summary>
		/// <param name="dst"><see cref="C1.Framework.Style"/> object to which style settings are applied.</param>		
		protected virtual void BaseApplyToStyle(Style dst)
		{
			if (dst == null)
			{
				return;
			}

			// Calls BaseElementStyle's version directly rather than this override, which would
			// rerun every state pass for each slot.
			base.ApplyToStyle(dst);

			// Font comes from the property store, so each state slot gets the same font as the
			// main style.
			dst.Font = Font;
		}		
		#endregion

		#region Overrides
		/// <summary>
		/// Gets default style which values are used in case of corresponding style properties not defined.
		/// </summary>
		protected override BaseStyle? DefaultStyle
		{
			// The default theme is cast to RulesManagerStyles and its TextBoxes entry serves as
			// the fallback.
			get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme!).TextBoxes; }
		}

		/// <summary>
		/// Returns a copy of this style.
		/// </summary>
		/// <returns>A new style that is a copy of this instance.</returns>
		public override BaseStyle Clone()
		{
			// The constructor builds fresh sub-styles on the same provider, then Copy fills in
			// this instance's values.
			var c = new TextBoxStyle((RulesThemeProvider)ThemeProvider!);
			c.Copy(this);
			return c;
		}
		#endregion
		#region Private part

		/// <summary>
		/// Null when the default style is not a TextBoxStyle.
		/// </summary>
		private TextBoxStyle? DefaultStyleInternal => DefaultStyle as TextBoxStyle;

		#endregion
	}
	
	
}
