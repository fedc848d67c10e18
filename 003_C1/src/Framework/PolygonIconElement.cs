using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.Framework
{
	/// <summary>
	/// Represents the polygon icon element.
	/// </summary>
	public class PolygonIconElement : VectorIconElement
	{
		/// <summary>
		/// Create a new instance of the <see cref="PolygonIconElement"/> class.
		/// </summary>
		public PolygonIconElement()
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="PolygonIconElement"/> class with the specified <paramref name="key"/>.
		/// </summary>
		/// <param name="key"></param>
		public PolygonIconElement(string key) :
			base(key)
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="PolygonIconElement"/> class with the specified <paramref name="icon"/>.
		/// </summary>
		/// <param name="icon">The icon used to initialize the instance.</param>
		public PolygonIconElement(C1PolygonIcon icon) :
			base(icon)
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="PolygonIconElement"/> class with the specified <paramref name="icon"/> and <paramref name="style"/>.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public PolygonIconElement(C1PolygonIcon icon, Style style) :
			base(icon, style)
		{
		}

		/// <summary>
		/// Gets or set a graphic path represents the element.
		/// </summary>
		public PointF[] Points
		{
			get
			{
				return _points;
			}
			set
			{
				// Compared by reference, so changing the contents of the same array does not mark
				// the path dirty.
				if (_points != value)
				{
					_points = value;
					SetPathDirty();
				}
			}
		}

		private PointF[] _points;

		/// <summary>
		/// Gets or sets a boolean value that determines whether the icon is closed by default.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				return _isClosed;
			}
			set
			{
				if (_isClosed != value)
				{
					_isClosed = value;
					SetPathDirty();
				}
			}
		}

		private bool _isClosed = true;

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1PolygonIcon;

			this.Points = icn.Points;
			// Set through the field, so a change of IsClosed alone doesn't mark the path dirty;
			// the path is marked dirty by the base call anyway.
			this._isClosed = icn.IsClosed;
		}

		internal override bool IsFilled
		{
			get
			{
				// An open polygon only draws an outline with the fore color, with no fill.
				return IsClosed;
			}
		}

		/// <summary>
		/// Creates the graphics path for the <see cref="PolygonIconElement"/>.
		/// </summary>
		protected override GraphicsPath CreatePath()
		{
			var p = new GraphicsPath();
			if (_points != null)
			{
				// A closed element is added as a polygon; an open one as a polyline.
				if (_isClosed)
					p.AddPolygon(_points);
				else
					p.AddLines(_points);
				// With null points the path stays dirty and empty, so it is built again on the
				// next InitializeUI.
				SetPathDirty(false);
				SetIconDirty();
			}
			return p;
		}
	}
}
