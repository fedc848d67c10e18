using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using C1.FlexMap;
using C1.Win.Map;
using C1.Win.Map.Design;
using Xunit;
using Nts = NetTopologySuite;

namespace C1.Win.Map.Tests
{
	/// <summary>
	/// The map with its input handlers opened up; made behind the licence check by running the
	/// base constructor and the map's own initialization by reflection.
	/// </summary>
	public class TestMap : C1Map
	{
		public static TestMap Create()
		{
			var map = (TestMap)FormatterServices.GetUninitializedObject(typeof(TestMap));
			typeof(Control).GetConstructor(Type.EmptyTypes).Invoke(map, null);
			typeof(C1Map).GetMethod("InitMap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, null);
			map.Size = new Size(256, 256);
			return map;
		}

		public Bitmap Render()
		{
			var bitmap = new Bitmap(Width, Height);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(BackColor);
				OnPaint(new PaintEventArgs(g, ClientRectangle));
			}
			return bitmap;
		}

		public void Mouse(string action, int x, int y, int delta = 0)
		{
			var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, delta);
			GetType().BaseType.GetMethod("OnMouse" + action, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new object[] { e });
		}
	}

	public class MapTests
	{
		private static GeoPolygon Square(double x, double y, double size)
		{
			return new GeoPolygon(new[] { new GeoLineString(new[] { new GeoPoint(x, y), new GeoPoint(x + size, y), new GeoPoint(x + size, y + size), new GeoPoint(x, y + size), new GeoPoint(x, y) }) });
		}

		private static VectorLayer SampleLayer()
		{
			var layer = new VectorLayer();
			var polygon = new VectorPolygon { Geometry = Square(-20, -20, 40), Tag = "square" };
			polygon.Style.BackColor = Color.Red;
			polygon.Style.Stroke.Color = Color.Blue;
			polygon.Style.Stroke.Width = 2;
			var line = new VectorPolyline { Geometry = new GeoLineString(new[] { new GeoPoint(-100, 50), new GeoPoint(100, 50) }) };
			var placemark = new VectorPlacemark { Geometry = new GeoPoint(120, -30), Tag = "pin" };
			layer.Items.Add(polygon);
			layer.Items.Add(line);
			layer.Items.Add(placemark);
			return layer;
		}

		private static List<VectorItem> DesignerLoad(string method, string path)
		{
			var load = typeof(C1.Win.Map.Design.Designer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
			return ((IEnumerable<VectorItem>)load.Invoke(new C1.Win.Map.Design.Designer(), new object[] { path })).ToList();
		}

		[Fact]
		public void ConstructorRefusesAfterTheBeta()
		{
			Assert.Throws<LicenseException>(() => new C1Map());
		}

		[Fact]
		public void DrawsStyledItemsAndPansAndZooms()
		{
			var map = TestMap.Create();
			map.Layers.Add(SampleLayer());
			using (var bitmap = map.Render())
			{
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(128, 128).ToArgb());
				Assert.Equal(map.BackColor.ToArgb(), bitmap.GetPixel(5, 250).ToArgb());
			}

			// A wheel notch doubles the scale and keeps the point under the mouse in place.
			var anchor = map.ScreenToGeographic(new PointF(200, 60));
			map.Mouse("Wheel", 200, 60, 120);
			Assert.Equal(1, map.Zoom);
			var back = map.GeographicToScreen(anchor);
			Assert.Equal(200, back.X, 1);
			Assert.Equal(60, back.Y, 1);

			// Dragging moves the map with the mouse.
			var under = map.ScreenToGeographic(new PointF(100, 100));
			map.Mouse("Down", 100, 100);
			map.Mouse("Move", 150, 80);
			map.Mouse("Up", 150, 80);
			var moved = map.GeographicToScreen(under);
			Assert.Equal(150, moved.X, 1);
			Assert.Equal(80, moved.Y, 1);
		}

		[Fact]
		public void KmlWrittenByKmlWriterLoadsBackThroughTheDesigner()
		{
			var layer = SampleLayer();
			var path = Path.Combine(Path.GetTempPath(), "map-test.kml");
			using (var stream = File.Create(path))
				KmlWriter.Write(stream, layer.Items, null, (item, element) => item.Type == VectorItemType.Polyline ? null : element);

			var xml = XDocument.Load(path);
			Assert.Equal("ff0000ff", xml.Descendants().First(e => e.Name.LocalName == "PolyStyle").Value);

			var items = DesignerLoad("LoadKmlFile", path);
			Assert.Equal(new[] { VectorItemType.Polygon, VectorItemType.Placemark }, items.Select(i => i.Type).ToArray());
			Assert.Equal(Color.Red.ToArgb(), items[0].Style.BackColor.ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), items[0].Style.Stroke.Color.ToArgb());
			Assert.Equal(new[] { -20.0, 20, 20, -20, -20 }, ((GeoPolygon)items[0].Geometry).Rings[0].Points.Select(p => p.X));
			Assert.Equal("pin", ((VectorPlacemark)items[1]).Marker.Caption);
			Assert.Equal(120, ((GeoPoint)items[1].Geometry).X);
		}

		[Fact]
		public void ShapefileLoadsIntoVectorItemsWithItsAttributes()
		{
			var factory = new Nts.Geometries.GeometryFactory();
			var ring = new[] { new Nts.Geometries.Coordinate(0, 0), new Nts.Geometries.Coordinate(0, 10), new Nts.Geometries.Coordinate(10, 10), new Nts.Geometries.Coordinate(10, 0), new Nts.Geometries.Coordinate(0, 0) };
			var hole = new[] { new Nts.Geometries.Coordinate(2, 2), new Nts.Geometries.Coordinate(4, 2), new Nts.Geometries.Coordinate(4, 4), new Nts.Geometries.Coordinate(2, 4), new Nts.Geometries.Coordinate(2, 2) };
			var polygon = factory.CreatePolygon(factory.CreateLinearRing(ring), new[] { factory.CreateLinearRing(hole) });
			var path = Path.Combine(Path.GetTempPath(), "map-test.shp");
			Nts.IO.Esri.Shapefile.WriteAllFeatures(new[] { new Nts.Features.Feature(polygon, new Nts.Features.AttributesTable { { "name", "Field" }, { "area", 96.0 } }) }, path);

			var items = DesignerLoad("LoadShpFile", path);
			var geometry = (GeoPolygon)Assert.IsType<VectorPolygon>(Assert.Single(items)).Geometry;
			Assert.Equal(2, geometry.Rings.Count);

			using (var shp = File.OpenRead(path))
			using (var dbf = File.OpenRead(Path.ChangeExtension(path, ".dbf")))
			{
				var record = ShapeReader.Read(shp, dbf).Single();
				Assert.Equal("Field", record.Data["name"]);
				Assert.Equal(96.0, record.Data["area"]);
			}

			// A cut-off attribute table fails with the reader's own error.
			var bytes = File.ReadAllBytes(Path.ChangeExtension(path, ".dbf"));
			using (var shp = File.OpenRead(path))
			using (var dbf = new MemoryStream(bytes, 0, bytes.Length - 10))
				Assert.Throws<DbfException>(() => ShapeReader.Read(shp, dbf));
		}

		private class CellSource : IMapVirtualSource
		{
			public readonly List<string> Requests = new List<string>();

			public IEnumerable<VectorItem> Request(double minZoom, double maxZoom, GeoPoint lowerLeft, GeoPoint upperRight)
			{
				Requests.Add(string.Format("{0}-{1}:{2},{3}", minZoom, maxZoom, lowerLeft.X, lowerLeft.Y));
				yield return new VectorPlacemark { Geometry = new GeoPoint((lowerLeft.X + upperRight.X) / 2, (lowerLeft.Y + upperRight.Y) / 2) };
			}
		}

		[Fact]
		public void VirtualLayerLoadsTheCellsInViewOfTheCurrentSlice()
		{
			var map = TestMap.Create();
			var source = new CellSource();
			var layer = new VirtualLayer { ItemsSource = source };
			layer.Slices.Add(new MapSlice(0, 2, 2));
			layer.Slices.Add(new MapSlice(2, 4, 4));
			map.Layers.Add(layer);

			// The whole world is in view at zoom 0: the four cells of the first slice load once.
			map.Render().Dispose();
			map.Render().Dispose();
			Assert.Equal(new[] { "0-2:-180,-90", "0-2:0,-90", "0-2:-180,0", "0-2:0,0" }, source.Requests);
			Assert.Equal(4, layer.InternalItems.Count);

			// At zoom 3 the view (22.5..67.5 east, about 2..43 north) lies in one cell of the second slice.
			source.Requests.Clear();
			map.Zoom = 3;
			map.Center = new PointF(45, 22.5f);
			map.Render().Dispose();
			Assert.Equal(new[] { "2-∞:0,0" }, source.Requests.Select(r => r.Replace("Infinity", "∞")));
			Assert.Single(layer.InternalItems);
		}

		private class Diamond : CustomShape
		{
			public override void Draw(Graphics g, RectangleF bounds, Style style)
			{
				g.FillPolygon(Brushes.Green, Points(bounds));
			}

			public override bool IsVisible(Graphics g, RectangleF bounds, PointF point, Style style)
			{
				using (var path = new System.Drawing.Drawing2D.GraphicsPath())
				{
					path.AddPolygon(Points(bounds));
					return path.IsVisible(point);
				}
			}

			private static PointF[] Points(RectangleF b)
			{
				return new[] { new PointF(b.Left + b.Width / 2, b.Top), new PointF(b.Right, b.Top + b.Height / 2), new PointF(b.Left + b.Width / 2, b.Bottom), new PointF(b.Left, b.Top + b.Height / 2) };
			}
		}

		[Fact]
		public void MarkerShapesDrawAndHitTestAtTheirPinPoints()
		{
			var map = TestMap.Create();
			var layer = new VectorLayer();
			var image = new Bitmap(10, 10);
			using (var g = Graphics.FromImage(image))
				g.Clear(Color.Yellow);
			var pinned = new VectorPlacemark { Geometry = new GeoPoint(0, 0) };
			pinned.Marker.Shape = new MarkerImageShape { Image = image, PinPoint = new PointF(0.5f, 1) };
			pinned.Marker.Size = new SizeF(10, 10);
			var diamond = new VectorPlacemark { Geometry = new GeoPoint(45, 0) };
			diamond.Marker.Shape = new Diamond();
			diamond.Marker.Size = new SizeF(20, 20);
			layer.Items.Add(pinned);
			layer.Items.Add(diamond);
			map.Layers.Add(layer);

			// The image stands above its point (the pin is its bottom middle).
			using (var bitmap = map.Render())
			{
				Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(128, 123).ToArgb());
				Assert.NotEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(128, 132).ToArgb());
				Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(160, 128).ToArgb());
			}
			Assert.Same(pinned, map.HitTest(new Point(128, 123)).Vector);
			Assert.Null(map.HitTest(new Point(128, 133)));
			var hit = map.HitTest(new Point(160, 128));
			Assert.Equal(HitTestType.VectorItem, hit.Type);
			Assert.Same(diamond, hit.Vector);
			Assert.Same(layer, hit.Layer);
			Assert.Null(map.HitTest(new Point(152, 120)));
			Assert.Throws<ArgumentOutOfRangeException>(() => new MarkerImageShape().PinPoint = new PointF(1.5f, 0));
		}

		[Fact]
		public void LegendsDrawTheirItemsAndAreHitAsMapItems()
		{
			var map = TestMap.Create();
			var legend = new MapLegend { Title = "Kinds", Alignment = ContentAlignment.BottomLeft };
			legend.Items.Add(new MapLegendItem { Label = "Water", Color = Color.Navy });
			map.Legends.Add(legend);
			using (var bitmap = map.Render())
			{
				var hit = map.HitTest(new Point(12, 244));
				Assert.Equal(HitTestType.MapItem, hit.Type);
				Assert.Same(legend, hit.MapItem);
				var bounds = Rectangle.Round((RectangleF)typeof(MapVisualItem).GetProperty("Bounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(legend));
				Assert.Equal(new Point(8, 248), new Point(bounds.Left, bounds.Bottom));
				Assert.Equal(Color.Navy.ToArgb(), bitmap.GetPixel(bounds.Left + 12, bounds.Bottom - 12).ToArgb());
			}
		}

		[Fact]
		public void MapUnitConverterShowsAndParsesUnits()
		{
			var converter = TypeDescriptor.GetProperties(typeof(CartesianCoordinateSystem))["Unit"].Converter;
			Assert.IsType<MapUnitConverter>(converter);
			Assert.Equal(11, converter.GetStandardValues().Count);
			Assert.Equal("Furlong", converter.ConvertToString(MapUnit.Furlong));
			Assert.Same(MapUnit.Mile, converter.ConvertFromString("Mile"));
			Assert.Same(MapUnit.Meter, converter.ConvertFromString(""));
			// An unknown name keeps the current unit, or gives null without a context.
			Assert.Null(converter.ConvertFromString("League"));
		}

		[Fact]
		public void WkbRoundTripsInBothByteOrders()
		{
			var geometry = new GeoMultiPolygon(new[] { Square(1, 2, 3), Square(-5, -6, 1) });
			foreach (var order in new[] { WkCoder.WkbByteOrder.BigEndian, WkCoder.WkbByteOrder.LittleEndian })
			{
				var s = WkCoder.ToBase64String(geometry, order);
				Assert.Equal((byte)order, Convert.FromBase64String(s)[0]);
				var back = (GeoMultiPolygon)WkCoder.FromBase64String(s);
				Assert.Equal(-6, ((GeoPolygon)back.Geometries[1]).Rings[0].Points[0].Y);
				Assert.Equal(s, WkCoder.ToBase64String(back, order));
			}
		}
	}
}
