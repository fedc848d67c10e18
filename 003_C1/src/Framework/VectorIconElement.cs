using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;

namespace C1.Framework
{
	/// <summary>
	/// Base class which represents the vector icon element.
	/// </summary>
	public abstract class VectorIconElement : IconElement
	{
		#region Private fields

		private GraphicsPath _path;
		private float _strokeThickness;
		private Color _stroke;
		private Rectangle _viewBox;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="VectorIconElement"/> class.
		/// </summary>
		public VectorIconElement()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VectorIconElement"/> class with the specified key.
		/// </summary>
		/// <param name="key"></param>
		public VectorIconElement(string key) :
			base(key)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VectorIconElement"/> class with the specified icon.
		/// </summary>
		/// <param name="icon"></param>
		public VectorIconElement(C1VectorIcon icon) :
			base(icon)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VectorIconElement"/> class with the specified icon and style parameters.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public VectorIconElement(C1VectorIcon icon, Style style) :
			base(icon, style)
		{
		}

		/// <summary>
		/// Create the element's UI.
		/// </summary>
		protected override void InitializeUI()
		{
			// Drops the cached raster so it is redrawn from the new path on the next render.
			base.FinalizeUI();

			if (this.IsPathDirty || this._path == null)
			{
				// Rebuilt only when the geometry changed or the path was released; color, stroke
				// or size changes reuse the path.
				this._path?.Dispose();
				this._path = this.CreatePath();
			}

			this.IsPathDirty = false;
		}

		/// <summary>
		/// Disposes the element's UI.
		/// </summary>
		protected override void FinalizeUI()
		{
			_path?.Dispose();
			_path = null;
			// The next layout runs InitializeUI, which builds the released path again.
			SetIconDirty();
			base.FinalizeUI();
		}

		/// <summary>
		/// Gets or sets a rectangle to be used to draw the path within.
		/// </summary>
		public Rectangle ViewBox
		{
			get
			{
				return _viewBox;
			}
			set
			{
				if (_viewBox != value)
				{
					_viewBox = value;
					this.SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets The width of the element's stroke. This applies to all parts of the element's outline.
		/// </summary>
		public float StrokeThickness
		{
			get
			{
				return _strokeThickness;
			}
			set
			{
				if (_strokeThickness != value)
				{
					_strokeThickness = value;
					this.SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the element.
		/// </summary>
		public Color Stroke
		{
			get
			{
				return _stroke;
			}
			set
			{
				if (_stroke != value)
				{
					_stroke = value;
					this.SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets a System.Boolean that represents if drawn lines are smoothed.
		/// </summary>
		public bool AllowSmoothing
		{
			get
			{
				return _allowSmoothing;
			}
			set
			{
				if (_allowSmoothing != value)
				{
					_allowSmoothing = value;
					this.SetIconDirty();
				}
			}
		}

		private bool _allowSmoothing = true;

		/// <summary>
		/// Gets a rectangle to be used to draw the element within.
		/// </summary>
		protected RectangleF ActualViewBox
		{
			get
			{
				var vb = (RectangleF)ViewBox;
				// An empty ViewBox falls back to the path's own bounds, so the shape fills the
				// image.
				if (vb.IsEmpty && _path != null)
					vb = _path.GetBounds();
				return vb;
			}
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is resized.
		/// </summary>
		protected override bool ShouldResize
		{
			get
			{
				// A fixed ViewBox gives a fixed coordinate space, so bounds changes need no
				// rebuild; with none, the path follows the box.
				return ViewBox.IsEmpty;
			}
		}

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1VectorIcon;

			// Goes through the setter so a changed ViewBox marks the icon dirty; the stroke fields
			// are set directly and rely on the path being marked dirty below.
			ViewBox = icn.ViewBox;

			_strokeThickness = icn.StrokeThickness;
			_allowSmoothing = icn.AllowSmoothing;
			_stroke = icn.Stroke;

			this.SetPathDirty();
		}

		/// <summary>
		/// Gets a boolean value that determines whether the <see cref="C1VectorIcon"/> is needed to redraw.
		/// </summary>
		protected bool IsPathDirty
		{
			get;
			private set;
		}

		/// <summary>
		/// Set the dirty state of the element.
		/// </summary>
		/// <param name="dirty">Flag specifying if the element is dirty</param>
		protected void SetPathDirty(bool dirty = true)
		{
			this.IsPathDirty = dirty;
		}

		/// <summary>
		/// Creates the graphics path for the <see cref="VectorIconElement"/>.
		/// </summary>
		protected abstract GraphicsPath CreatePath();

		internal virtual bool IsFilled
		{
			get
			{
				return true;
			}
		}

		internal bool HasStroke
		{
			get
			{
				return StrokeThickness > 0
					&& Stroke != Color.Empty;
			}
		}

		/// <summary>
		/// Get the image for this element.
		/// </summary>
		/// <param name="image">[Out] Image to return</param>
		/// <param name="width">Horizontal resolution of the image</param>
		/// <param name="height">Vertical resolution of the image</param>
		/// <returns>Image should be disposed if true is returned</returns>
		protected override bool GetImage(ref Image image, int width, int height)
		{
			if (height <= 0 || width <= 0 || this._path == null)
			{
				return false;
			}
			// Each call makes a new bitmap that the element owns, hence the true result.
			image = new Bitmap(width, height);

			using (var g = Graphics.FromImage(image))
			{
				// The transform works on a clone so the stored path stays in ViewBox coordinates
				// for later sizes.
				using (var p = (GraphicsPath)_path.Clone())
				{
					var box = ActualViewBox;

					//If the desired image resolution is different from the bouding box, scale the graphic path until we get the appropriate bounds.
					if (box.Width != width || box.Height != height || StrokeThickness > 0 || box.X != 0 || box.Y != 0)
					{
						// Half the stroke is inset on each side so the outline isn't clipped at
						// the edges.
						var strokeHalf = StrokeThickness * 0.5f;
						// Calculate the scale factors
						var scaleX = (width - StrokeThickness) / box.Width;
						// Example: a 24x24 box in a 48x48 image with stroke 2 gives scale
						// (48-2)/24, about 1.92.
						var scaleY = (height - StrokeThickness) / box.Height;

						// Select the smallest scale factor because the image can not exceeded the boundaries
						// and it see as same as the selected value 'Uniform'.
						var scale = Math.Min(scaleX, scaleY);

						float offX = strokeHalf;
						float offY = strokeHalf;

						// Calculate to pull the icon to center
						if (scaleX != scale)
						{
							// Only the axis with spare room is centred; the tighter axis already
							// fits edge to edge.
							offX += (width - box.Width * scale) * 0.5f;
						}
						if (scaleY != scale)
						{
							offY += (height - box.Height * scale) * 0.5f;
						}

						// Adjust for offset
						offX -= box.X * scale;
						// Offsets are rounded to whole pixels to keep edges crisp.
						offX = (int)offX;
						offY -= box.Y * scale;
						offY = (int)offY;

						var matrix = new Matrix();
						if (offX != 0 || offY != 0)
							matrix.Translate(offX, offY);
						if (scale != 1)
							matrix.Scale(scale, scale);
						if (scale != 1 || offX != 0 || offY != 0)
							p.Transform(matrix);
					}

					var color = GetForeColor(this, true);
					if (IsFilled)
					{
						// Fill the inside of the element with the foreground color
						using (var br = new SolidBrush(color))
						{
							g.SmoothingMode = _allowSmoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
							g.InterpolationMode = InterpolationMode.High;
							g.FillPath(br, p);
						}

						if (HasStroke)
						{
							// Draw the outline of the element with the stroke color
							using (var pen = new Pen(Stroke, StrokeThickness))
							{
								g.SmoothingMode = _allowSmoothing ? SmoothingMode.HighQuality : SmoothingMode.None;
								g.InterpolationMode = InterpolationMode.HighQualityBilinear;
								g.DrawPath(pen, p);
							}
						}
					}
					else
					{
						// Draw the outline of the element with the foreground color
						using (var pen = new Pen(color, StrokeThickness))
						{
							g.SmoothingMode = _allowSmoothing ? SmoothingMode.HighQuality : SmoothingMode.None;
							g.InterpolationMode = InterpolationMode.HighQualityBilinear;
							g.DrawPath(pen, p);
						}
					}
				}
			}
			return true;
		}
	}
}
