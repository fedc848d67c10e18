using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes.Shared;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A style of the group panel's elements in one state (normal, hot, disabled): its background and
	/// text colours.
	/// </summary>
	public class BaseGroupPanelCommonStyle : BasePropStyle
	{
		internal BaseGroupPanelCommonStyle(string name)
			: this(new CommonGroupPanelStyle(name), name)
		{
		}

		internal BaseGroupPanelCommonStyle(C1.Framework.Style style)
			: this(style, style.Name)
		{
		}

		internal BaseGroupPanelCommonStyle(C1.Framework.Style style, string name)
			: base(style, name)
		{
		}

		/// <summary>
		/// Gets or sets the background colour of the element.
		/// </summary>
		[C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
		public virtual Color BackColor
		{
			get { return Style.BackColor; }
			set { Style.BackColor = value; }
		}

		internal bool ShouldSerializeBackColor()
		{
			return DefaultStyle != null && !BackColor.Equals(((BaseGroupPanelCommonStyle)DefaultStyle).BackColor);
		}

		/// <summary>
		/// Gets or sets the text colour of the element.
		/// </summary>
		[C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
		public virtual Color ForeColor
		{
			get { return Style.ForeColor; }
			set { Style.ForeColor = value; }
		}

		internal bool ShouldSerializeForeColor()
		{
			return DefaultStyle != null && !ForeColor.Equals(((BaseGroupPanelCommonStyle)DefaultStyle).ForeColor);
		}

		/// <summary>
		/// The state styles compare with the same state of the default theme's common style.
		/// </summary>
		internal override BasePropStyle DefaultStyle
		{
			get
			{
				GroupPanelStyles theme = ThemeProvider != null ? ThemeProvider.DefaultTheme as GroupPanelStyles : null;
				if (theme == null)
					return null;
				if (Name.EndsWith("\\Hot"))
					return theme.Common.Hot;
				if (Name.EndsWith("\\Disabled"))
					return theme.Common.Disabled;
				return theme.Common;
			}
		}

		internal override bool IsDefault
		{
			get { return !ShouldSerializeBackColor() && !ShouldSerializeForeColor(); }
		}

		internal override void Merge(C1.Framework.Style style)
		{
			if (style == null)
				return;
			BackColor = style.BackColor;
			ForeColor = style.ForeColor;
		}

		internal override void ApplyTheme(C1ThemeProxy tp)
		{
			var d = DefaultStyle as BaseGroupPanelCommonStyle;
			BackColor = BaseStyle.GetThemedColor(tp, Root + "\\BackColor", d != null ? d.BackColor : BackColor);
			ForeColor = BaseStyle.GetThemedColor(tp, Root + "\\ForeColor", d != null ? d.ForeColor : ForeColor);
		}
	}
}
