using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using C1.FlexMap;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The base class of the items of a vector layer: a geometry in geographic coordinates drawn with a style.
	/// </summary>
	public abstract class VectorItem : NotifyObject
	{
		private readonly Style _style = new Style();
		private GeoGeometry _geometry;

		/// <summary>
		/// Initializes a new item.
		/// </summary>
		protected VectorItem()
		{
			_style.SetNotify(this);
		}

		/// <summary>
		/// Gets the kind of the item.
		/// </summary>
		[Browsable(false)]
		public abstract VectorItemType Type { get; }

		/// <summary>
		/// Gets the style the item is drawn with.
		/// </summary>
		[C1Category("Appearance"), C1Description("VectorItem.Style", "Gets the style the item is drawn with.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Style Style
		{
			get { return _style; }
		}

		/// <summary>
		/// Gets or sets data of the user's own.
		/// </summary>
		[C1Category("Data"), C1Description("VectorItem.Tag", "Gets or sets data of the user's own.")]
		[DefaultValue(null)]
		public object Tag { get; set; }

		/// <summary>
		/// Gets or sets the geometry of the item.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GeoGeometry Geometry
		{
			get { return _geometry; }
			set
			{
				_geometry = value;
				NotifyChanges();
			}
		}

		/// <summary>
		/// Gets or sets the geometry as little-endian well-known binary in Base64 (the form the designer keeps).
		/// </summary>
		[Browsable(false), DefaultValue(null)]
		public string GeometryData
		{
			get { return _geometry == null ? null : WkCoder.ToBase64String(_geometry, WkCoder.WkbByteOrder.LittleEndian); }
			set { Geometry = string.IsNullOrEmpty(value) ? null : WkCoder.FromBase64String(value); }
		}

		internal abstract void Draw(Graphics g, C1Map map);

		internal abstract bool HitTest(Graphics g, C1Map map, PointF point);

		/// <summary>
		/// Makes a path of the item's lines and rings in screen coordinates; rings are closed figures.
		/// </summary>
		internal GraphicsPath CreatePath(C1Map map)
		{
			var path = new GraphicsPath(FillMode.Alternate);
			AddFigures(path, map, _geometry);
			return path;
		}

		private static void AddFigures(GraphicsPath path, C1Map map, GeoGeometry geometry)
		{
			var line = geometry as GeoLineString;
			var polygon = geometry as GeoPolygon;
			var multi = geometry as GeoMultiGeometry;
			if (line != null)
			{
				AddFigure(path, map, line, false);
			}
			else if (polygon != null)
			{
				foreach (var ring in polygon.Rings)
					AddFigure(path, map, ring, true);
			}
			else if (multi != null)
			{
				foreach (var part in multi.Geometries)
					AddFigures(path, map, part);
			}
		}

		private static void AddFigure(GraphicsPath path, C1Map map, GeoLineString line, bool closed)
		{
			var points = line.Points.Select(p => map.GeographicToScreen(p.X, p.Y)).ToArray();
			if (points.Length < 2)
				return;
			path.StartFigure();
			path.AddLines(points);
			if (closed)
				path.CloseFigure();
		}

		internal Pen CreatePen()
		{
			return new Pen(_style.Stroke.Color, _style.Stroke.Width);
		}
	}
}
