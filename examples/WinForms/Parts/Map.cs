using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using C1.FlexMap;
using C1.Win.Map;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.Map (023): a map of vector items. Its beta ended on 2020-12-31, so the control refuses to
		/// start with its LicenseException and the form shows that refusal; the map's object model works
		/// without the control: a vector layer is written as KML and read back, and units are parsed.
		/// </summary>
		[Part("map")]
		private static int Map(string[] args)
		{
			var layer = new VectorLayer { Name = "sample" };
			var polygon = new VectorPolygon { Tag = "square", Geometry = new GeoPolygon(new[] { new GeoLineString(new[] { new GeoPoint(-10, -10), new GeoPoint(10, -10), new GeoPoint(10, 10), new GeoPoint(-10, 10), new GeoPoint(-10, -10) }) }) };
			polygon.Style.BackColor = Color.Orange;
			layer.Items.Add(polygon);
			layer.Items.Add(new VectorPolyline { Geometry = new GeoLineString(new[] { new GeoPoint(-60, 40), new GeoPoint(60, 40) }) });
			layer.Items.Add(new VectorPlacemark { Tag = "pin", Geometry = new GeoPoint(30, -20) });

			var path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "map-example.kml");
			using (var stream = File.Create(path))
				KmlWriter.Write(stream, layer.Items, null, null);
			using (var stream = File.OpenRead(path))
				foreach (var record in KmlReader.Read(stream))
					Console.WriteLine("{0}: {1} {2}", path, record.Geometry.Type, record.Data["name"]);
			var unit = TypeDescriptor.GetProperties(typeof(CartesianCoordinateSystem))["Unit"].Converter.ConvertFromString("Mile");
			Console.WriteLine("Mile = {0} m", ((IMapUnit)unit).MetersPerUnit);

			var form = new Form { Text = "C1Map", ClientSize = new Size(480, 320) };
			try
			{
				var map = new C1Map { Dock = DockStyle.Fill };
				map.Layers.Add(layer);
				form.Controls.Add(map);
			}
			catch (LicenseException ex)
			{
				Console.WriteLine("C1Map refused: " + ex.Message);
				form.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "C1Map refused to start:\n" + ex.Message });
			}
			ShowForm(form);
			return 0;
		}
	}
}
