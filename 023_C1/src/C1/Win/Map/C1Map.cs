using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.FlexMap;
using C1.Util.Licensing;
using C1.Win.Map.Design;
using C1.Win.Map.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// A map: it draws its layers of vector items in the Web Mercator projection, with legends over them.
	/// Drag with the left mouse button to pan, turn the wheel to zoom about the mouse pointer.
	/// </summary>
	[ToolboxItem(true)]
	[Designer(typeof(C1.Win.Map.Design.Designer))]
	public class C1Map : Control, INotify
	{
		private const double TileSize = 256, MaxLatitude = 85.05112878, MaxZoom = 20;

		private MapCollectionBase<MapLayer> _layers;
		private MapCollectionBase<MapLegend> _legends;
		private PointF _center;
		private double _zoom;
		private Point _dragStart;
		private PointD _dragCenter;
		private bool _dragging;

		/// <summary>
		/// Creates a new map; it needs a valid licence.
		/// </summary>
		public C1Map()
		{
			ProviderInfo.Validate(typeof(C1Map), this);
			InitMap();
		}

		/// <summary>
		/// Creates the collections and the default look.
		/// </summary>
		private void InitMap()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			_layers = new MapCollectionBase<MapLayer>();
			_layers.SetNotify(this);
			_legends = new MapCollectionBase<MapLegend>();
			_legends.SetNotify(this);
			ResetToDefaultStyle();
		}

		#region Properties

		/// <summary>
		/// Gets the layers, drawn in order.
		/// </summary>
		[C1Category("Data"), C1Description("C1Map.Layers", "Gets the layers, drawn in order.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(MapLayersCollectionEditor), typeof(UITypeEditor))]
		public MapCollectionBase<MapLayer> Layers
		{
			get { return _layers; }
		}

		/// <summary>
		/// Gets the legends, drawn over the layers.
		/// </summary>
		[C1Category("Data"), C1Description("C1Map.Legends", "Gets the legends, drawn over the layers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(MapLegendsCollectionEditor), typeof(UITypeEditor))]
		public MapCollectionBase<MapLegend> Legends
		{
			get { return _legends; }
		}

		/// <summary>
		/// Gets or sets the geographic point in the middle of the map (X is the longitude, Y the latitude).
		/// </summary>
		[C1Category("Behavior"), C1Description("C1Map.Center", "Gets or sets the geographic point in the middle of the map.")]
		[TypeConverter(typeof(PointFConverter))]
		public PointF Center
		{
			get { return _center; }
			set
			{
				_center = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the zoom, from 0 (the whole world in 256 pixels) to 20; each step doubles the scale.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1Map.Zoom", "Gets or sets the zoom; each step doubles the scale.")]
		[DefaultValue(0.0)]
		public double Zoom
		{
			get { return _zoom; }
			set
			{
				_zoom = Math.Max(0, Math.Min(MaxZoom, value));
				Invalidate();
			}
		}

		#endregion

		#region Coordinates

		/// <summary>
		/// Converts a geographic point (longitude, latitude) to a point in the control.
		/// </summary>
		public PointF GeographicToScreen(PointF point)
		{
			return GeographicToScreen(point.X, point.Y);
		}

		internal PointF GeographicToScreen(double longitude, double latitude)
		{
			var world = ToWorld(longitude, latitude);
			var center = ToWorld(_center.X, _center.Y);
			return new PointF((float)(world.X - center.X + ClientSize.Width / 2.0), (float)(world.Y - center.Y + ClientSize.Height / 2.0));
		}

		/// <summary>
		/// Converts a point in the control to a geographic point (longitude, latitude).
		/// </summary>
		public PointF ScreenToGeographic(PointF point)
		{
			var center = ToWorld(_center.X, _center.Y);
			return FromWorld(point.X - ClientSize.Width / 2.0 + center.X, point.Y - ClientSize.Height / 2.0 + center.Y);
		}

		/// <summary>
		/// Web Mercator: the world is a square of 256 * 2^zoom pixels, north up.
		/// </summary>
		private PointD ToWorld(double longitude, double latitude)
		{
			double size = TileSize * Math.Pow(2, _zoom);
			double sin = Math.Sin(Math.Max(-MaxLatitude, Math.Min(MaxLatitude, latitude)) * Math.PI / 180);
			return new PointD((longitude + 180) / 360 * size, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size);
		}

		private PointF FromWorld(double x, double y)
		{
			double size = TileSize * Math.Pow(2, _zoom);
			double longitude = x / size * 360 - 180;
			double latitude = 90 - 360 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI;
			return new PointF((float)longitude, (float)latitude);
		}

		private struct PointD
		{
			public readonly double X, Y;

			public PointD(double x, double y)
			{
				X = x;
				Y = y;
			}
		}

		#endregion

		#region Hit testing, style, about

		/// <summary>
		/// Tells what lies under a point of the control: a legend, else the topmost vector item of the
		/// topmost visible layer; null when nothing does.
		/// </summary>
		public HitTestInfo HitTest(Point point)
		{
			for (int i = _legends.Count - 1; i >= 0; i--)
			{
				if (_legends[i].Bounds.Contains(point))
					return new HitTestInfo(_legends[i], point);
			}
			using (var bitmap = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bitmap))
			{
				for (int i = _layers.Count - 1; i >= 0; i--)
				{
					var info = _layers[i].Visible ? _layers[i].HitTest(g, this, point) : null;
					if (info != null)
						return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the map its default colors and font.
		/// </summary>
		public void ResetToDefaultStyle()
		{
			BackColor = Color.FromArgb(170, 211, 223);
			ForeColor = Color.Black;
			ResetFont();
		}

		/// <summary>
		/// Shows the about box with the licence information.
		/// </summary>
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		void INotify.NotifyChanges()
		{
			Invalidate();
		}

		#endregion

		#region Painting and mouse

		/// <summary>
		/// Draws the visible layers in order (a virtual layer first loads the items in view), then the legends.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			foreach (var layer in _layers)
			{
				if (!layer.Visible)
					continue;
				var virtualLayer = layer as VirtualLayer;
				if (virtualLayer != null)
					virtualLayer.Updater.Update(this);
				layer.Draw(g, this);
			}
			foreach (var legend in _legends)
				legend.Draw(g, this);
		}

		/// <summary>
		/// Starts panning.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			_dragging = true;
			_dragStart = e.Location;
			_dragCenter = ToWorld(_center.X, _center.Y);
		}

		/// <summary>
		/// Pans: the geographic point under the mouse follows it.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragging)
				Center = FromWorld(_dragCenter.X - (e.X - _dragStart.X), _dragCenter.Y - (e.Y - _dragStart.Y));
		}

		/// <summary>
		/// Ends panning.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_dragging = false;
		}

		/// <summary>
		/// Zooms one step a wheel notch, keeping the geographic point under the mouse where it is.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			var anchor = ScreenToGeographic(e.Location);
			Zoom += e.Delta / 120.0;
			var moved = GeographicToScreen(anchor);
			Center = ScreenToGeographic(new PointF(ClientSize.Width / 2f + moved.X - e.X, ClientSize.Height / 2f + moved.Y - e.Y));
		}

		#endregion
	}
}
