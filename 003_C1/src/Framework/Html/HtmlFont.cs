/*
 * Applies a font-type tag's style to the inline text it encloses; sub and sup also shrink the text
 * one size step and shift the div's baseline.
 */
using System.ComponentModel.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;
using System.Runtime.Versioning;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design.Behavior;
using System.Xml;

using XmlConvert = System.Xml.XmlConvert;

#pragma warning disable CA1416

namespace C1.Framework.Html
{
	internal class HtmlFont : HtmlSpan
	{
		public HtmlFont(HtmlDiv parent, Style style) : base(parent, style)
		{
		}

		protected override void ParseOpenTag(HtmlParser parser)
		{
			switch (parser.Tag)
			{
				// Adding size -1 before GetFontStyle lets the step-down be read with the other
				// font attributes, and the baseline moves by -4 for sub and +4 for sup.
				case "sub":
					parser.Attributes.Add("size", "-1");
					_div.CurrentBaseLineOffset -= 4;
					_style = parser.GetFontStyle(_style, _div);
					break;
				case "sup":
					parser.Attributes.Add("size", "-1");
					_div.CurrentBaseLineOffset += 4;
					_style = parser.GetFontStyle(_style, _div);
					break;
				default:
					_style = parser.GetFontStyle(_style, _div);
					break;
			}
			base.ParseOpenTag (parser);
		}
	}
}
