/*
 * Wraps a framework Style as the shared look of group panel elements: drag marker color, font,
 * padding, margins and background image, plus Hot and Disabled sub-styles. Each constructor ends
 * with Init, which copies the main font, padding and margins into both sub-styles, and ApplyTheme
 * and the Hot and Disabled setters repeat that copy. The ShouldSerialize and Reset pairs compare
 * each value with the theme's default Common style, reached through ThemeProvider, and IsDefault
 * combines them. ApplyTheme reads themed values under keys built from Root and falls back to those
 * defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The <see cref="GroupPanelCommonStyle"/> class defines a common style, 
	/// which is used by the <see cref="GroupPanelStyle"/> class for different elements.
	/// </summary>
	/// <seealso cref="GroupPanelStyle.BackColor"/>
	/// <seealso cref="GroupPanelStyle.DropAreaStyle"/>
	/// <seealso cref="GroupPanelStyle.ColumnSortIconVisible"/>
	/// <seealso cref="GroupPanelStyle.DropAreaVisible"/>
	/// <seealso cref="GroupPanelStyle.DropAreaWidth"/>
	/// <seealso cref="GroupPanelStyle.Common"/>
	public class GroupPanelCommonStyle : BaseGroupPanelCommonStyle
	{
		internal GroupPanelCommonStyle(string name)
			: base(name)
		{
			// Creates new Hot and Disabled styles named after this style, so a style named
			// "Common" gets "Common\Hot" and "Common\Disabled".
			this.Style.Hot = new C1.Framework.Style(this.Name + "\\Hot");
			this.Style.Disabled = new C1.Framework.Style(this.Name + "\\Disabled");
			this.Init();
		}
		internal GroupPanelCommonStyle(C1.Framework.Style style)
			: base(style)
		{
			this.Init();
		}
		internal GroupPanelCommonStyle(C1.Framework.Style style, string name)
			: base(style, name)
		{
			// Reuses the Hot and Disabled styles that come with the wrapped style and only renames
			// them to follow this style's name.
			this.Style.Hot.Name = this.Name + "\\Hot";
			this.Style.Disabled.Name = this.Name + "\\Disabled";
			this.Init();
		}
		/// <summary>
		/// Must run after the sub-styles exist, because it writes into Style.Hot and
		/// Style.Disabled.
		/// </summary>
		private void Init()
		{
			this.UpdateHotStyle();
			this.UpdateDisabledStyle();
		}

		#region Properties
		#region public

		/// <summary>
		/// Gets or sets the color of drag marker.
		/// </summary>
		[C1Description("Style.DragMarkerColor", "Gets or sets the color of drag marker.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Color DragMarkerColor
		{
			// The cast requires the wrapped style to be a CommonGroupPanelStyle, since only that
			// type carries a drag marker color.
			get { return ((CommonGroupPanelStyle)this.Style).DragMarkerColor; }
			set { ((CommonGroupPanelStyle)this.Style).DragMarkerColor = value; }
		}

		/// <summary>
		/// WinForms designer serialization finds ShouldSerializeX and ResetX by name, so each
		/// public property has such a pair.
		/// </summary>
		internal bool ShouldSerializeDragMarkerColor()
		{
			return !this.DragMarkerColor.Equals(this.DefaultGroupPanelCommonStyle.DragMarkerColor);
		}

		internal void ResetDragMarkerColor()
		{
			this.DragMarkerColor = this.DefaultGroupPanelCommonStyle.DragMarkerColor;
		}
		/// <summary>
		/// Gets or sets text font of element.
		/// </summary>
		[C1Description("Style.Font", "Gets or sets text font of element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Font Font
		{
			get { return this.Style.Font; }
			set { this.Style.Font = value; }
		}

		internal bool ShouldSerializeFont()
		{
			// A null font is written out only when the theme default has a font, so null against a
			// null default counts as unchanged.
			if (this.Font == null)
				return this.DefaultGroupPanelCommonStyle.Font != null;
			return !this.Font.Equals(this.DefaultGroupPanelCommonStyle.Font);
		}

		internal void ResetFont()
		{
			// Unlike the other Reset methods, this clears the font to null instead of copying the
			// default value.
			this.Font = null;
		}
		/// <summary>
		/// Gets or sets the thickness of the padding between the element edges and its content.
		/// </summary>
		[C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Thickness Padding
		{
			get { return this.Style.Padding; }
			set { this.Style.Padding = value; }
		}

		internal bool ShouldSerializePadding()
		{
			return !this.Padding.Equals(this.DefaultGroupPanelCommonStyle.Padding);
		}

		internal void ResetPadding()
		{
			this.Padding = this.DefaultGroupPanelCommonStyle.Padding;
		}
		/// <summary>
		/// Gets or sets the thickness of the margins around the element.
		/// </summary>
		[C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual Thickness Margins
		{
			get { return this.Style.Margins; }
			set { this.Style.Margins = value; }
		}

		internal bool ShouldSerializeMargins()
		{
			return !this.Margins.Equals(this.DefaultGroupPanelCommonStyle.Margins);
		}

		internal void ResetMargins()
		{
			this.Margins = this.DefaultGroupPanelCommonStyle.Margins;
		}
		/// <summary>
		/// Gets or sets the style to be used when the element is hot.
		/// </summary>
		[C1Description("Style.Hot", "Gets or sets the style to be used when the element is hot.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseGroupPanelCommonStyle Hot
		{
			get
			{
				// Each get builds a new wrapper around the same Style.Hot object, so changes made
				// through the wrapper reach this style. The name is always "Common\Hot", whatever
				// this style is named.
				return new BaseGroupPanelCommonStyle(this.Style.Hot, "Common\\Hot")
				{
					ThemeProvider = this.ThemeProvider
				};
			}
			set
			{
				// The incoming style is merged into the existing Hot style rather than replacing
				// it. The resync afterwards then overwrites font, padding and margins with the
				// main style's values.
				Hot?.Merge(value.Style);
				this.UpdateHotStyle();
			}
		}

		internal bool ShouldSerializeHot()
		{
			// Builds a fresh wrapper and asks it whether it still matches its defaults.
			return !this.Hot.IsDefault;
		}

		internal void ResetHot()
		{
			this.Hot.Reset();
		}
		/// <summary>
		/// Gets or sets the style to be used when the element is disabled.
		/// </summary>
		[C1Description("Style.Disabled", "Gets or sets the style to be used when the element is disabled.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseGroupPanelCommonStyle Disabled
		{
			get
			{
				// Works the same way as Hot but wraps Style.Disabled, with the fixed name
				// "Common\Disabled".
				return new BaseGroupPanelCommonStyle(this.Style.Disabled, "Common\\Disabled")
				{
					ThemeProvider = this.ThemeProvider
				};
			}
			set
			{
				Disabled?.Merge(value.Style);
				this.UpdateDisabledStyle();
			}
		}

		internal bool ShouldSerializeDisabled()
		{
			return !this.Disabled.IsDefault;
		}

		internal void ResetDisabled()
		{
			this.Disabled.Reset();
		}
		/// <summary>
		/// Gets or sets the background image displayed in the control.
		/// </summary>
		[C1Description("Style.BackgroundImage", "Gets or sets the background image displayed in the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual System.Drawing.Image BackgroundImage
		{
			get { return this.Style.BackImage; }
			set { this.Style.BackImage = value; }
		}
		/// <summary>
		/// Gets or sets the scaling used to render the background image.
		/// </summary>
		[C1Description("Style.BackImageScaling", "Gets or sets the scaling used to render the background image.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ImageScaling BackImageScaling
		{
			get { return this.Style.BackImageScaling; }
			set
			{
				// Center is stored as Uniform, so setting Center and then reading the property
				// back returns Uniform.
				if (value == ImageScaling.Center)
				{
					this.Style.BackImageScaling = ImageScaling.Uniform;
				}
				else
					this.Style.BackImageScaling = value;
			}
		}
		/// <summary>
		/// Gets or sets the alignment used to render the background image.
		/// </summary>
		[C1Description("Style.BackImageAlignment", "Gets or sets the alignment used to render the background image.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageAlignment BackImageAlignment
		{
			get { return this.Style.BackImageAlignment; }
			set { this.Style.BackImageAlignment = value; }
		}
		#endregion
		#endregion

		#region Implementation
		/// <summary>
		/// After this runs, the Hot font, padding and margins match the main style. Later direct
		/// changes to Font, Padding or Margins are not copied until the Hot setter or ApplyTheme
		/// calls this again.
		/// </summary>
		private void UpdateHotStyle()
		{
			this.Style.Hot.Font = this.Style.Font;
			this.Style.Hot.Padding = this.Style.Padding;
			this.Style.Hot.Margins = this.Style.Margins;
		}
		private void UpdateDisabledStyle()
		{
			this.Style.Disabled.Font = this.Style.Font;
			this.Style.Disabled.Padding = this.Style.Padding;
			this.Style.Disabled.Margins = this.Style.Margins;
		}
		/// <summary>
		/// Returns null when the default style is missing or is not a GroupPanelCommonStyle.
		/// </summary>
		private GroupPanelCommonStyle DefaultGroupPanelCommonStyle => this.DefaultStyle as GroupPanelCommonStyle;

		internal override BasePropStyle DefaultStyle
		{
			get
			{
				// Without a ThemeProvider there is no default to compare with. The cast assumes
				// the default theme is a GroupPanelStyles collection.
				if (this.ThemeProvider != null)
					return ((GroupPanelStyles)this.ThemeProvider.DefaultTheme).Common;
				return null;
			}
		}

		internal override bool IsDefault
		{
			get
			{
				// True only when the base check and every property of this class, including both
				// sub-styles, match the defaults.
				return base.IsDefault && !this.ShouldSerializeDragMarkerColor() &&
				!this.ShouldSerializeMargins() &&
				!this.ShouldSerializePadding() &&
				!this.ShouldSerializeFont() &&
				!this.ShouldSerializeHot() && !this.ShouldSerializeDisabled();
			}
		}

		internal override void Merge(C1.Framework.Style style)
		{
			// The base properties are merged first, then each sub-style from its counterpart.
			// Font, margins and padding are copied without checks, so a null font in the source
			// clears this one. Hot and Disabled are not resynced here.
			base.Merge(style);
			this.Hot.Merge(style.Hot);
			this.Disabled.Merge(style.Disabled);
			this.Font = style.Font;
			this.Margins = style.Margins;
			this.Padding = style.Padding;
		}

		internal override void ApplyTheme(C1.Win.Themes.Shared.C1ThemeProxy tp)
		{
			base.ApplyTheme(tp);
			this.Hot.ApplyTheme(tp);
			this.Disabled.ApplyTheme(tp);
			var defaultStyle = this.DefaultGroupPanelCommonStyle;
			if (defaultStyle != null)
			{
				// The theme key is this style's Root plus the property name, for example Root +
				// "\Font". The default value is used when the theme has no entry.
				this.DragMarkerColor = BaseStyle.GetThemedColor(tp, this.Root + "\\DragMarkerColor", defaultStyle.DragMarkerColor);
				this.Font = BaseStyle.GetThemedFont(tp, this.Root + "\\Font", defaultStyle.Font);
				this.Margins = BaseStyle.GetThickness(tp, this.Root + "\\Margins", defaultStyle.Margins);
				this.Padding = BaseStyle.GetThickness(tp, this.Root + "\\Padding", defaultStyle.Padding);
			}
			// Resyncs at the end so the Hot and Disabled sub-styles pick up the themed font,
			// padding and margins set above.
			UpdateHotStyle();
			UpdateDisabledStyle();
		}
		#endregion Implementation
	}
}
