using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents a bitmap icon element.
	/// </summary>
	public class BitmapIconElement : IconElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BitmapIconElement"/> class.
		/// </summary>
		public BitmapIconElement()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BitmapIconElement"/>  class with the specified key.
		/// </summary>
		/// <param name="key"></param>
		public BitmapIconElement(string key) : base(key)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BitmapIconElement"/> class with the specified icon.
		/// </summary>
		/// <param name="icon"></param>
		public BitmapIconElement(C1BitmapIcon icon) :
			base(icon)
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="BitmapIconElement"/> class with the specified icon and style.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public BitmapIconElement(C1BitmapIcon icon, Style style) :
			base(icon, style)
		{
		}

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1BitmapIcon;
			// An explicit Source wins over any image list.
			_source = icn.Source;
			if (_source == null)
			{
				// Resolve image from image list
				if (icn.ImageList is ImageList imgList)
				{
					// A non-negative ImageIndex takes priority over ImageKey.
					if (icn.ImageIndex >= 0)
						_source = imgList.Images[icn.ImageIndex];
					else
						_source = imgList.Images[icn.ImageKey];
				}
				else
				{
					// Other list sources are indexed by ImageIndex only; a negative index yields
					// no image.
					var items = icn.ImageList as IList;
					if (items == null && icn.ImageList is IListSource src)
						items = src.GetList();

					_source = (icn.ImageIndex >= 0 ? items?[icn.ImageIndex] : null) as Image;
				}
			}
			// Only the Always setting turns tinting on; every other value turns it off.
			_showAsMonoChrome = icn.ShowAsMonochrome == C1.Framework.ShowAsMonochrome.Always;
			_stretch = icn.Stretch;
		}

		/// <summary>
		/// Create the element's UI.
		/// </summary>
		protected override void InitializeUI()
		{
		}

		/// <summary>
		/// Gets or sets the image of the icon.
		/// </summary>
		public Image Source
		{
			get
			{
				return _source;
			}
			set
			{
				if (_source != value)
				{
					_source = value;
					this.SetIconDirty();
				}
			}
		}

		private Image _source;


		private bool _showAsMonoChrome = true;

		/// <summary>
		/// Gets or sets a System.Boolean whether an image element will changes its colors to monochromatic.
		/// </summary>
		public bool ShowAsMonochrome
		{
			get
			{
				return _showAsMonoChrome;
			}
			set
			{
				if (_showAsMonoChrome != value)
				{
					_showAsMonoChrome = value;
					this.SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Stretch"/> value that describes how an image element is resized to fit its allocated space.
		/// </summary>
		public Stretch Stretch
		{
			get
			{
				return _stretch;
			}
			set
			{
				if (_stretch != value)
				{
					_stretch = value;
					this.SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is resized.
		/// </summary>
		protected override bool ShouldResize
		{
			get
			{
				// With no stretch the cached image keeps the source size, so a bounds change
				// doesn't need a rebuild.
				return this.Stretch != Stretch.None;
			}
		}

		private Stretch _stretch;

		/// <summary>
		/// Get the image for this element.
		/// </summary>
		/// <param name="image">[Out] Image to return</param>
		/// <param name="width">Horizontal resolution of the image</param>
		/// <param name="height">Vertical resolution of the image</param>
		/// <returns>Image should be disposed if true is returned</returns>
		protected override bool GetImage(ref Image image, int width, int height)
		{
			if (height <= 0 || width <= 0) { return false; }

			if (Source != null)
			{
				if (this.ShowAsMonochrome)
				{
					var mono = Monochrome(Source, GetForeColor(this, false));
					image = mono == null ? null : Scale(mono, width, height, this.Stretch);
					if (mono != null && mono != Source && mono != image)
						mono.Dispose();
				}
				else
					image = Scale(Source, width, height, Stretch);

				// Scale may return Source itself; only a new bitmap is owned and may be disposed
				// with the cache.
				return image != null && !image.Equals(Source);
			}

			return false;
		}

		/// <summary>
		/// Change and return a new monochromatic image which has same horizontal and vertical resolution.
		/// </summary>
		/// <param name="image">Input image</param>
		/// <param name="color">Target color</param>
		/// <param name="w">Horizontal resolution of the image</param>
		/// <param name="h">Vertical resolution of the image</param>
		/// <returns></returns>
		internal Image Monochrome(Image image, Color color, int w = 0, int h = 0)
		{
			// A fully transparent tint leaves the image untouched, and the caller then does not
			// own it.
			if (color.A == 0)
				return image;

			var srcImage = image as Bitmap;
			const PixelFormat srcFormat = PixelFormat.Format32bppArgb;
			const PixelFormat dstFormat = PixelFormat.Format32bppPArgb;
			if (srcImage == null)
				return null;
			if (w <= 0 || h <= 0)
			{
				h = srcImage.Height;
				w = srcImage.Width;
				if (w <= 0 || h <= 0)
					return null;
			}
			var needsReleaseSrc = false;
			// MapPixels reads 32bpp ARGB, so any other format is converted into a temporary copy
			// first.
			if (srcImage.PixelFormat != srcFormat)
			{
				srcImage = srcImage.Clone(new Rectangle(0, 0, w, h), srcFormat);
				if (srcImage.PixelFormat != srcFormat)
				{
					srcImage.Dispose();
					return null;
				}
				needsReleaseSrc = true;
			}
			var dstImage = new Bitmap(w, h, dstFormat);
			// Keeps the source DPI so the tinted image draws at the same physical size.
			dstImage.SetResolution(srcImage.HorizontalResolution, srcImage.VerticalResolution);

			var p = new ImageToMonochrome(color.ToArgb());
			p.MapPixels(srcImage, dstImage, w, h);

			if (needsReleaseSrc)
				srcImage.Dispose();

			return dstImage;
		}

		/// <summary>
		/// Change and return a new image which has same horizontal and vertical resolution.
		/// </summary>
		/// <param name="image">Input image</param>
		/// <param name="width">Horizontal resolution of the image</param>
		/// <param name="height">Vertical resolution of the image</param>
		/// <param name="stretch">Expected to resize on new image</param>
		/// <returns></returns>
		internal Image Scale(Image image, int width, int height, Stretch stretch)
		{
			switch (stretch)
			{
				case Stretch.Fill:
					if (width <= 0 || height <= 0)
						return null;
					return new Bitmap(image, width, height);
				case Stretch.Uniform:
					var imageWidth = image.Width;
					var imageHeight = image.Height;
					// The smaller ratio keeps the aspect ratio; a 100x50 image in a 40x40 box
					// gives scale 0.4 and 40x20.
					var scale = Math.Min((float)width / imageWidth, (float)height / imageHeight);
					width = (int)(imageWidth * scale);
					height = (int)(imageHeight * scale);
					// Either side can round down to zero for extreme aspect ratios, giving null
					// instead of an invalid bitmap.
					if (width <= 0 || height <= 0)
						return null;
					return new Bitmap(image, width, height);
				default:
					return image;
			}
		}
	}
}
