using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace C1.FlexMap
{
	/// <summary>
	/// Reads the placemarks of a KML document as geometry records. Each record's data holds "name" and,
	/// from the placemark's own style or the style its styleUrl names, "style-strokecolor" and
	/// "style-fillcolor" (KML's aabbggrr hex text).
	/// </summary>
	public static class KmlReader
	{
		/// <summary>
		/// Reads the whole stream; the records are in memory once this returns.
		/// </summary>
		public static IEnumerable<GeoGeometryRecord> Read(Stream stream)
		{
			var doc = XDocument.Load(stream);
			var styles = new Dictionary<string, XElement>();
			foreach (var style in doc.Descendants().Where(e => e.Name.LocalName == "Style" && e.Attribute("id") != null))
				styles["#" + style.Attribute("id").Value] = style;

			var records = new List<GeoGeometryRecord>();
			foreach (var placemark in doc.Descendants().Where(e => e.Name.LocalName == "Placemark"))
			{
				var parts = new List<GeoGeometry>();
				foreach (var child in placemark.Elements())
					ReadGeometry(child, parts);
				if (parts.Count == 0)
					continue;

				var data = new Hashtable();
				data["name"] = ChildValue(placemark, "name");
				var styleElement = Child(placemark, "Style");
				XElement shared;
				if (styleElement == null && styles.TryGetValue(ChildValue(placemark, "styleUrl") ?? "", out shared))
					styleElement = shared;
				if (styleElement != null)
				{
					data["style-strokecolor"] = ChildValue(Child(styleElement, "LineStyle"), "color");
					data["style-fillcolor"] = ChildValue(Child(styleElement, "PolyStyle"), "color");
				}
				records.Add(new GeoGeometryRecord(Combine(parts), data));
			}
			return records;
		}

		private static void ReadGeometry(XElement e, List<GeoGeometry> parts)
		{
			switch (e.Name.LocalName)
			{
				case "Point":
					parts.Add(ReadCoordinates(e).First());
					break;
				case "LineString":
					parts.Add(new GeoLineString(ReadCoordinates(e)));
					break;
				case "Polygon":
					var rings = new List<GeoLineString>();
					foreach (var boundary in new[] { "outerBoundaryIs", "innerBoundaryIs" })
						foreach (var b in e.Elements().Where(x => x.Name.LocalName == boundary))
							rings.Add(new GeoLineString(ReadCoordinates(Child(b, "LinearRing"))));
					parts.Add(new GeoPolygon(rings));
					break;
				case "MultiGeometry":
					foreach (var child in e.Elements())
						ReadGeometry(child, parts);
					break;
			}
		}

		/// <summary>
		/// One part stays as it is; parts of one kind make the matching multi-geometry; of mixed parts,
		/// those of the first part's kind are kept.
		/// </summary>
		private static GeoGeometry Combine(List<GeoGeometry> parts)
		{
			if (parts.Count == 1)
				return parts[0];
			var type = parts[0].Type;
			var same = parts.Where(p => p.Type == type);
			switch (type)
			{
				case GeoGeometryType.Point:
					return new GeoMultiPoint(same.Cast<GeoPoint>());
				case GeoGeometryType.LineString:
					return new GeoMultiLineString(same.Cast<GeoLineString>());
				default:
					return new GeoMultiPolygon(same.Cast<GeoPolygon>());
			}
		}

		private static List<GeoPoint> ReadCoordinates(XElement e)
		{
			var points = new List<GeoPoint>();
			var text = ChildValue(e, "coordinates") ?? "";
			foreach (var tuple in text.Split(new[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				var values = tuple.Split(',');
				points.Add(new GeoPoint(double.Parse(values[0], CultureInfo.InvariantCulture), double.Parse(values[1], CultureInfo.InvariantCulture)));
			}
			return points;
		}

		private static XElement Child(XElement e, string name)
		{
			return e == null ? null : e.Elements().FirstOrDefault(x => x.Name.LocalName == name);
		}

		private static string ChildValue(XElement e, string name)
		{
			var child = Child(e, name);
			return child == null ? null : child.Value.Trim();
		}
	}
}
