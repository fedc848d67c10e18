using C1.Util.DX;

namespace C1.Win.DxToolkit
{
	/// <summary>
	/// A rectangular element of a Dx panel: it has a target (or automatic) size and a minimum size,
	/// and its parent panel lays it out and places it, in pixels.
	/// </summary>
	internal class DxElement
	{
		#region ** fields:

		/// <summary>Set when the layout must be computed again.</summary>
		internal const uint FLAG_Dirty = 1u;

		private uint _flags = FLAG_Dirty;
		private RectF _bounds;
		private float _targetWidth = float.NaN, _targetHeight = float.NaN;

		#endregion

		#region ** properties:

		/// <summary>Gets the panel holding the element.</summary>
		public DxBasePanel Parent { get; internal set; }

		public bool Visible { get; set; } = true;

		public bool RightToLeft { get; set; }

		public float MinWidth { get; set; }

		public float MinHeight { get; set; }

		/// <summary>Gets or sets the width in unscaled units; NaN (the default) sizes the element to its content.</summary>
		public float TargetWidth
		{
			get { return _targetWidth; }
			set { _targetWidth = value; SetDirty(); }
		}

		/// <summary>Gets or sets the height in unscaled units; NaN (the default) sizes the element to its content.</summary>
		public float TargetHeight
		{
			get { return _targetHeight; }
			set { _targetHeight = value; SetDirty(); }
		}

		public bool AutoWidth
		{
			get { return float.IsNaN(_targetWidth); }
		}

		public bool AutoHeight
		{
			get { return float.IsNaN(_targetHeight); }
		}

		/// <summary>Gets or sets whether the last layout measured the element's own size.</summary>
		public bool AutoSized { get; set; }

		/// <summary>Gets or sets the bounds in pixels, relative to the parent.</summary>
		public RectF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		public bool EmptyBounds
		{
			get { return _bounds.Width <= 0f && _bounds.Height <= 0f; }
		}

		public float PixelLeft
		{
			get { return _bounds.Left; }
		}

		public float PixelTop
		{
			get { return _bounds.Top; }
		}

		public float PixelWidth
		{
			get { return _bounds.Width; }
		}

		public float PixelHeight
		{
			get { return _bounds.Height; }
		}

		#endregion

		#region ** layout:

		/// <summary>
		/// Measures the element: a size of zero or less is computed (here the minimum size scaled by
		/// <paramref name="k"/>), a given size is kept.
		/// </summary>
		internal virtual void Layout(ref float width, ref float height, float k)
		{
			if (width <= 0f)
				width = MinWidth * k;
			if (height <= 0f)
				height = MinHeight * k;
		}

		public void SetBoundsEmpty()
		{
			_bounds = new RectF();
		}

		public void SetPixelX(float x)
		{
			_bounds.Left = x;
		}

		public void SetPixelY(float y)
		{
			_bounds.Top = y;
		}

		/// <summary>
		/// Marks the element and its parents for a new layout.
		/// </summary>
		public void SetDirty()
		{
			_flags |= FLAG_Dirty;
			if (Parent != null)
				Parent.SetDirty();
		}

		internal bool GetFlags(uint flags)
		{
			return (_flags & flags) != 0;
		}

		/// <summary>
		/// Sets or clears the flags; returns true when that changed them.
		/// </summary>
		internal bool SetFlags(uint flags, bool value)
		{
			uint old = _flags;
			_flags = value ? (_flags | flags) : (_flags & ~flags);
			return old != _flags;
		}

		#endregion
	}
}
