/*
 * Builds a horizontal rule as a centered panel that holds one bar element. The bar's look and size
 * come from the hr tag's attributes. Its width is recomputed from the parent at layout. One
 * bitmap, built once, is shared as the default bar background, and the noshade and color
 * attributes replace it with a solid brush. The rule forces a line break before and after itself.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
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
	internal class HtmlHr : ColumnPanel
	{
		private int _width = -1;

		static HtmlHr()
		{
			// A 6x6 tile with ControlDark along the top and left edges and Control along the
			// bottom and right, tile-stretched over the bar.
			int size = 5;
			_bmpShade = new Bitmap(size + 1, size + 1);
			using (Graphics gh = Graphics.FromImage(_bmpShade))
			{
				gh.FillRectangle(Brushes.Transparent, 0, 0, size + 1, size + 1);
				gh.DrawLine(SystemPens.Control, 0, size, size, size);
				gh.DrawLine(SystemPens.Control, size, size, size, 0);
				gh.DrawLine(SystemPens.ControlDark, 0, size, 0, 0);
				gh.DrawLine(SystemPens.ControlDark, 0, 0, size, 0);
			}
		}

		public HtmlHr(HtmlParser parser)
		{
			// Create default settings
			this.Style = Css.CreateNewStyle();
			this.Style.VerticalAlignment = Alignment.Center;
			this.Style.HorizontalAlignment = Alignment.Center;

			Style b = Css.CreateNewStyle();
			b.BackImage = _bmpShade;
			b.BackImageScaling = ImageScaling.TileStretch;

			Element e = new Element(b);
			e.Height = 2;
			Children.Add(e);

			if (parser != null)
			{
				this.Style = parser.ParseTagStyle(this.Style, this, parser.Tag);
				if (this.Style.EnforceRtl)
				{
					this.RightToLeft = this.Style.RightToLeft;
				}

				// noshade is tested before color, so a color attribute overrides the solid Control
				// brush.
				if (parser.Attributes.Contains("noshade"))
				{
					b.BackImage = null;
					b.BackBrush = SystemBrushes.Control;
				}

				string strColor = parser.Attributes["color"] as string;
				if (strColor != null && strColor.Length > 0)
				{
					b.BackBrush = Css.ParseBrush(strColor);
				}

				string strSize = parser.Attributes["size"] as string;
				if (strSize != null && strSize.Length > 0)
				{
					// The bar is never less than 1 pixel tall.
					e.Height = Math.Max(Css.ParseUnitPixels(strSize), 1);
				}

				string strWidth = parser.Attributes["width"] as string;
				if (strWidth != null && strWidth.Length > 0)
				{
					// Only percentage widths are kept: "50%" becomes _width 50. A width without %
					// leaves _width at -1, which Layout treats as 100%.
					if (strWidth.EndsWith("%"))
					{
						strWidth = strWidth.Substring(0, strWidth.Length - 1);
						_width = Css.ParseUnitPixels(strWidth);
					}
				}

				string strAlign = parser.Attributes["align"] as string;
				if (strAlign != null && strAlign.Length > 0)
				{
					object align = Css.ParseAlignment(strAlign);
					if (align != null)
					{
						this.Style.HorizontalAlignment = (Alignment)align;
					}
				}
			}
		}

		public HtmlHr() : this(null)
		{
		}

		public override void Layout(System.Drawing.Graphics g)
		{
			if (IsDirty)
			{
				// Uses 10 pixels when there is no parent, when the parent's Width is 1000000, or
				// when the parent's content width is not positive.
				int parentWidth = 10;
				if (Parent != null && Parent.Width != 1000000)
				{
					if (Parent.ContentBounds.Width > 0)
					{
						parentWidth = Parent.ContentBounds.Width;
					}
				}
				this.Width = parentWidth;
				int width = _width;
                // Percentages outside 0..100 use the full content width. For example, _width 50
                // with a content width of 400 gives a 200-pixel bar.
                if (width < 0 || width > 100)
                {
                    width = 100;
                }
                Children[0].Width = (ContentBounds.Width * width / 100);

                Style s = this.Style;
				// Without an explicit style height, the height is the bar height plus half the
				// font height plus margins and padding. For example, a 2-pixel bar with a 16-pixel
				// font gives 2 + 8 = 10 before margins and padding.
				this.Height = s.Height >= 0
					? s.Height 
					: Children[0].Height + Element.GetFont(this).Height/2 + s.Margins.Height + s.Padding.Height;

				base.Layout(g);
			}
		}

		public override int LineDescent
		{
			get { return Element.GetFontDescent(this); }
		}

		public override LineBreak ForceLineBreak
		{
			get { return LineBreak.Before | LineBreak.After; }
		}

		static System.Drawing.Bitmap _bmpShade;
	}
}
