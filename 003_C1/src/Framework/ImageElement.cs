using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// An element that can display a <see cref="System.Drawing.Image"/> object.
	/// </summary>
	/// <example>
	/// <code>
	/// Element elt = new ImageElement(Image.FromFile("image.gif"));
	/// </code>
	/// </example>
	public class ImageElement : ContentElement
	{
		/// <summary>
		/// Creates a new <c>ImageElement</c> with the specified image.
		/// </summary>
		/// <param name="image">The image to display.</param>
		/// <param name="style">The element style.</param>
		public ImageElement(Style style, Image image)
		{
			Style = style;
			Image = image;
		}

		/// <summary>
		/// Creates a new <c>ImageElement</c> with the specified image.
		/// </summary>
		/// <param name="image">The image to display.</param>
		public ImageElement(Image image) : this(null, image)
		{ }

		/// <summary>
		/// Creates a new <c>ImageElement</c> with the specified style and no image.
		/// </summary>
		/// <param name="style">The element style.</param>
		public ImageElement(Style style) : this(style, null)
		{ }

		/// <summary>
		/// Creates a new <c>ImageElement</c> without an image.
		/// </summary>
		public ImageElement() : this(null, null)
		{ }

		/// <summary>
		/// Gets or sets the image displayed by this element.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set
			{
				if (_image != value)
				{
					// The size of the previous image is remembered. A full relayout is needed only
					// when the element auto-sizes and the size changes. Otherwise it is just
					// repainted.
					Size sz = (value != null) ? value.Size : Size.Empty;
					_image = value;
					if (AutoSize && _size != sz)
						SetDirty();
					else
						Invalidate();
					_size = sz;
				}
			}
		}

		/// <summary>
		/// Gets the value of this element.
		/// </summary>
		public override object GetValue()
		{
			return Image;
		}

		/// <summary>
		/// Gets the distance, in pixels, from the baseline to the bottom of the element's bounds.
		/// This value is always non-negative.
		/// </summary>
		public override int LineDescent
		{
			get { return 0; }
		}

		private Image _image;
		private Size _size;
	}
}
