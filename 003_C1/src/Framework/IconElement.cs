using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Base class which represents an icon element.
	/// </summary>
	public abstract class IconElement : Element
	{
		#region DEFAULT_WIDTH and DEFAULT_HEIGHT

		/// <summary>
		/// Default width of the icon element.
		/// </summary>
		protected const double DEFAULT_WIDTH = 40;

		/// <summary>
		/// Default height of the icon element.
		/// </summary>
		protected const double DEFAULT_HEIGHT = 40;

		#endregion

		#region Private fields

		/// <summary>
		/// Transparent means no color has been seen yet, so the first Layout or render always
		/// compares unequal and resets the cache.
		/// </summary>
		Color _cacheColor = Color.Transparent;

		#endregion

		/// <summary>
		/// Create a new instance of the <see cref="IconElement"/> class.
		/// </summary>
		public IconElement() :
			base(new Style())
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="IconElement"/> class with the specified key.
		/// </summary>
		/// <param name="key"></param>
		public IconElement(string key) : base(new Style())
		{
			// Only the key is set here; no icon is attached, so size, padding and color keep the
			// Style defaults.
			_key = key;
		}

		/// <summary>
		/// Create a new instance of the <see cref="IconElement"/> class with the specified icon.
		/// </summary>
		/// <param name="icon"></param>
		public IconElement(C1Icon icon) :
			this(icon, new Style())
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="IconElement"/> class with the specified icon and style.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public IconElement(C1Icon icon, Style style) :
			base(style)
		{
			// Runs before the handler is attached, so the element takes the icon's values once
			// without marking itself dirty through the event path.
			OnIconChanged(icon, null);
			icon.PropertyChanged += Icon_PropertyChanged;
		}

		/// <summary>
		/// Creates the element that matches the type of the specified icon.
		/// </summary>
		/// <param name="icon"></param>
		/// <returns></returns>
		public static IconElement CreateElement(C1Icon icon)
		{
			// Dispatch is by the exact runtime type name, so a subclass of any of these icon types
			// falls to the default and yields null.
			switch (icon.GetType().Name)
			{
				case nameof(C1FontIcon): return new FontIconElement((C1FontIcon)icon);
				case nameof(C1BitmapIcon): return new BitmapIconElement((C1BitmapIcon)icon);
				case nameof(C1PolygonIcon): return new PolygonIconElement((C1PolygonIcon)icon);
				case nameof(C1PathIcon): return new PathIconElement((C1PathIcon)icon);
				case nameof(C1CompositeIcon): return new CompositeIconElement((C1CompositeIcon)icon);
				default: return null;
			}
		}

		/// <summary>
		/// Creates the element that matches the type of the specified icon, using the specified style.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		/// <returns></returns>
		public static IconElement CreateElement(C1Icon icon, Style style)
		{
			switch (icon.GetType().Name)
			{
				case nameof(C1FontIcon): return new FontIconElement((C1FontIcon)icon, style);
				case nameof(C1BitmapIcon): return new BitmapIconElement((C1BitmapIcon)icon, style);
				case nameof(C1PolygonIcon): return new PolygonIconElement((C1PolygonIcon)icon, style);
				case nameof(C1PathIcon): return new PathIconElement((C1PathIcon)icon, style);
				case nameof(C1CompositeIcon): return new CompositeIconElement((C1CompositeIcon)icon, style);
				default: return null;
			}
		}

		/// <summary>
		/// Any property change on the icon re-reads every icon value, not only the one named in the
		/// event, then forces a redraw.
		/// </summary>
		private void Icon_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnIconChanged(sender as C1Icon, e);
			SetIconDirty();
		}

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected virtual void OnIconChanged(C1Icon icon, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Cleared first so an icon with an empty size leaves no stale base size for DPI
			// rescaling.
			_cacheSize = Size.Empty;
			_cacheColor = Color.Transparent;

			_key = icon.Key;

			Padding = icon.Padding;
			if (icon.Size.IsEmpty)
			{
				// -1 leaves width and height to the layout instead of fixing them.
				Width = -1;
				Height = -1;
			}
			else
			{
				Size = ScaleToDeviceDPI(icon.Size);
				// Stores the unscaled size so RescaleConstantsForDpi can scale it again for a new
				// DPI.
				_cacheSize = icon.Size;
			}
			Color = icon.Color;
		}

		/// <summary>
		/// Create the element's UI.
		/// </summary>
		protected abstract void InitializeUI();

		/// <summary>
		/// Disposes the element's UI.
		/// </summary>
		protected override void FinalizeUI()
		{
			FinalizeCache();
		}

		/// <summary>
		/// The cache image is disposed only when GetImage reported ownership; otherwise it may be
		/// the caller's own Source image and must only be dropped.
		/// </summary>
		private void FinalizeCache()
		{
			if (ShouldDispose)
			{
				_cache?.Dispose();
			}
			_cache = null;
			ShouldDispose = false;
		}

		/// <summary>
		/// Set the dirty state of the element.
		/// </summary>
		/// <param name="dirty">Flag specifying if the element is dirty</param>
		protected void SetIconDirty(bool dirty = true)
		{
			IsIconDirty = dirty;
			if (dirty)
				SetDirty();
		}

		/// <summary>
		/// Gets or sets the color of the element.
		/// </summary>
		public Color Color
		{
			get
			{
				return this.Style.ForeColor;
			}
			set
			{
				if (this.Style.ForeColor != value)
				{
					// An empty color clears the brush instead of storing Color.Empty, so the fore
					// color comes from the style chain.
					if (value.IsEmpty)
					{
						this.Style.ForeBrush = null;
					}
					else
					{
						this.Style.ForeColor = value;
					}
					SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the padding of the element.
		/// </summary>
		public Thickness Padding
		{
			get
			{
				return this.Style.Padding;
			}
			set
			{
				if (this.Style.Padding != value)
				{
					this.Style.Padding = value;
					SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets identifier of the icon; can be used in localization.
		/// </summary>
		public string Key
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		private string _key;

		/// <summary>
		/// Gets a boolean value that determines whether the element is rasterized.
		/// </summary>
		protected virtual bool ShouldRasterize
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is resized.
		/// </summary>
		protected virtual bool ShouldResize
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the rectangle that covers the area of the icon element.
		/// </summary>
		protected virtual RectangleF RenderBox
		{
			get
			{
				var s = RenderStyle;
				return ContentBounds;
			}
		}

		/// <summary>
		/// Called when you need to apply DPI-dependent logic.
		/// </summary>
		/// <param name="deviceDpiOld">Old DPI.</param>
		/// <param name="deviceDpiNew">New DPI.</param>
		public override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

			// Rescales only while Size still equals the stored base size scaled to the old DPI; a
			// size set by other code is left alone.
			if (!_cacheSize.IsEmpty && Size == ScaleToDPI(_cacheSize, deviceDpiOld))
			{
				var oldSize = Size;

				//Scale constant size to new DPI
				Size = ScaleToDPI(_cacheSize, deviceDpiNew);

				//Reset the dirty state
				if (Size != oldSize)
					SetIconDirty();
			}
		}

		/// <summary>
		/// Draws the content of the element.
		/// </summary>
		/// <param name="g">The System.Drawing.Graphics object to draw the content on.</param>
		/// <param name="r">Bounds of the content.</param>
		public override void RenderContent(Graphics g, Rectangle r)
		{
			var style = RenderStyle;
			// Resolves the effective color here as well as in Layout, because an inherited color
			// can change without a layout pass.
			var color = Element.GetForeColor(this, true);
			if (this._cacheColor != color)
			{
				//Reset cache when the fore color has changed
				FinalizeCache();
				this._cacheColor = color;
			}

			// Truncation drops fractional pixels, so a box under one pixel wide or high draws
			// nothing.
			var box = Rectangle.Truncate(RenderBox);
			box.Offset(r.Location);

			if (box.Width > 0 && box.Height > 0)
				RenderIcon(style, g, box);
		}

		/// <summary>
		/// Called when the element is going to update its layout.
		/// </summary>
		/// <param name="g">The System.Drawing.Graphics object to layout on.</param>
		public override void Layout(Graphics g)
		{
			var color = Element.GetForeColor(this, false);
			// A color change found during layout forces InitializeUI to rebuild, so vector and
			// monochrome images pick up the new color.
			if (!this.IsIconDirty && color != this._cacheColor)
			{
				//Reset dirty state when the fore color has changed
				SetIconDirty(true);
			}
			this._cacheColor = color;

			if (IsDirty)
			{
				// Icon has to reset when its background size has changed
				// Stretch property now occurs the size change
				if(_lastSize != ContentBounds)
				{
					// Elements that don't stretch, such as font icons, keep their cache when the
					// bounds change.
					if (ShouldResize)
					{
						this.SetIconDirty();
					}
					_lastSize = ContentBounds;
				}
				// Reinitialize the element in advance
				if (this.IsIconDirty)
				{
					// Runs before SetDirty(false) so the rebuilt state belongs to the layout pass
					// being closed.
					this.InitializeUI();
				}
				// Reset the flag and finish layout processes
				SetDirty(false);
			}
		}

		/// <summary>
		/// Generates the content.
		/// </summary>
		/// <returns>The string that represents the content of the element.</returns>
		public override string ToString()
		{
			return string.Format("{0}: [{1}]", this.GetType(), this.Key);
		}

		private Rectangle _lastSize;
		private Image _cache;
		private Size _cacheSize;

		/// <summary>
		/// Get the image for this element.
		/// </summary>
		/// <param name="image">[Out] Image to return</param>
		/// <param name="width">Horizontal resolution of the image</param>
		/// <param name="height">Vertical resolution of the image</param>
		/// <returns>Image should be disposed if true is returned</returns>
		protected virtual bool GetImage(ref Image image, int width, int height)
		{
			// Base returns no image, so RenderIcon draws nothing unless a subclass overrides this.
			return false;
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is needed to redraw.
		/// </summary>
		protected bool IsIconDirty
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a boolean value that determines whether the <see cref="_cache"/> can be disposed.
		/// </summary>
		protected bool ShouldDispose
		{
			get;
			set;
		}

		/// <summary>
		/// Renders the icon for this element.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="g"></param>
		/// <param name="r"></param>
		protected virtual void RenderIcon(Style s, Graphics g, Rectangle r)
		{
			// A dirty icon drops its cached image and vector path before rasterizing again.
			if (_cache != null && IsIconDirty)
			{
				FinalizeUI();
			}
			if (ShouldRasterize)
			{
				if (_cache == null)
				{
					var box = Rectangle.Truncate(RenderBox);
					if (box.Height <= 0 || box.Width <= 0)
					{
						return;
					}

					// Create image for when it is needed to rasterize the icon
					ShouldDispose = GetImage(ref _cache, box.Width, box.Height);
					SetIconDirty(false);
				}
			}

			// Render the icon to the screen
			if (_cache != null)
			{
				Element.RenderImage(g,
					_cache, r,
					s.ImageScaling, s.ImageAlignment,
					!IsEnabled,
					s.RightToLeft, s.ImageAllowFlip);
			}
		}
	}
}
