/*
 * An image element that takes part in hit testing, has 3 pixels of padding, and records the tree
 * column and glyph kind it belongs to.
 */
using System;

namespace C1.Win.TreeView
{
	internal class GlyphElement : C1.Framework.ImageElement
	{
		public GlyphElement(System.Drawing.Image image, C1TreeColumn column, GlyphType type) : base(image)
		{
			Column = column;
			Type = type;
			HitTestable = true;
			Style = new C1.Framework.Style();
			Style.Padding = new C1.Framework.Thickness(3);
		}
		public C1TreeColumn Column { get; private set; }
		public GlyphType Type { get; private set; }
	}
}
