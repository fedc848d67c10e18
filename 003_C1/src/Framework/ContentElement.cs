using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Base class of the elements that show one value (text, image, value): an auto-sized content
	/// element measures its value and paints it inside its padding and border.
	/// </summary>
	public class ContentElement : Element
	{
		/// <summary>
		/// Initializes a new content element with the specified style.
		/// </summary>
		public ContentElement(Style style) : base(style)
		{
		}

		/// <summary>
		/// Initializes a new content element with no style.
		/// </summary>
		public ContentElement() : this(null)
		{
		}

		/// <summary>
		/// Gets the value the element shows; null shows nothing.
		/// </summary>
		public virtual object GetValue()
		{
			return null;
		}

		/// <summary>
		/// Sizes an auto-sized element to its measured value plus padding, border and margins.
		/// </summary>
		public override void Layout(Graphics g)
		{
			if (AutoSize)
			{
				Style s = RenderStyle;
				object value = GetValue();
				Size content = Size.Empty;
				if (value != null)
				{
					// Text wraps at the width of a fixed-width element.
					int width = AutoWidth ? -1 : s.Deflate(new Rectangle(Point.Empty, Size)).Width;
					content = Measure(s, g, value, width);
				}
				Rectangle r = s.Inflate(new Rectangle(Point.Empty, content));
				SetSizeToContent(r.Width, r.Height, false);
			}
			SetDirty(false);
		}

		/// <summary>
		/// Paints the background, border and the value.
		/// </summary>
		public override void RenderContent(Graphics g, Rectangle r)
		{
			RenderContent(RenderStyle, g, GetValue(), r);
		}
	}
}
