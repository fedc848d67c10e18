using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace C1.FlexMap
{
	/// <summary>
	/// Reads the shapes of an ESRI shapefile (.shp) as geometry records, with the attributes of each
	/// shape from the dBASE table (.dbf) beside it.
	/// </summary>
	public static class ShapeReader
	{
		/// <summary>
		/// Reads both streams whole; the records are in memory once this returns.
		/// </summary>
		/// <param name="shpStream">The shapes.</param>
		/// <param name="dbfStream">The attributes, one row a shape in the same order; null reads no attributes.</param>
		public static IEnumerable<GeoGeometryRecord> Read(Stream shpStream, Stream dbfStream)
		{
			var rows = dbfStream != null ? ReadDbf(dbfStream) : new List<Hashtable>();
			var r = new BinaryReader(shpStream);
			var header = r.ReadBytes(100);
			if (header.Length < 100 || BigEndian(header, 0) != 9994)
				throw new InvalidDataException("The stream is not a shapefile.");
			long end = BigEndian(header, 24) * 2L;

			var records = new List<GeoGeometryRecord>();
			long position = 100;
			for (int index = 0; position + 8 <= end; index++)
			{
				var recordHeader = r.ReadBytes(8);
				if (recordHeader.Length < 8)
					break;
				var content = r.ReadBytes(BigEndian(recordHeader, 4) * 2);
				position += 8 + content.Length;
				var geometry = ReadShape(content);
				if (geometry != null)
					records.Add(new GeoGeometryRecord(geometry, index < rows.Count ? rows[index] : new Hashtable()));
			}
			return records;
		}

		private static int BigEndian(byte[] b, int offset)
		{
			return (b[offset] << 24) | (b[offset + 1] << 16) | (b[offset + 2] << 8) | b[offset + 3];
		}

		/// <summary>
		/// Reads one record's shape; the Z and M variants read as their plain forms. A null shape gives null.
		/// </summary>
		private static GeoGeometry ReadShape(byte[] content)
		{
			int type = BitConverter.ToInt32(content, 0);
			switch (type % 10)
			{
				case 1:
					return ReadPoint(content, 4);
				case 8:
					return new GeoMultiPoint(ReadPoints(content, 40, BitConverter.ToInt32(content, 36)));
				case 3:
				case 5:
					int numParts = BitConverter.ToInt32(content, 36);
					int numPoints = BitConverter.ToInt32(content, 40);
					int pointsOffset = 44 + 4 * numParts;
					var parts = new List<GeoLineString>();
					for (int i = 0; i < numParts; i++)
					{
						int first = BitConverter.ToInt32(content, 44 + 4 * i);
						int next = i + 1 < numParts ? BitConverter.ToInt32(content, 48 + 4 * i) : numPoints;
						parts.Add(new GeoLineString(ReadPoints(content, pointsOffset + 16 * first, next - first)));
					}
					if (type % 10 == 3)
						return parts.Count == 1 ? (GeoGeometry)parts[0] : new GeoMultiLineString(parts);
					return ToPolygons(parts);
				default:
					return null;
			}
		}

		/// <summary>
		/// A clockwise ring starts a polygon; a counter-clockwise ring is a hole of the polygon before it.
		/// </summary>
		private static GeoGeometry ToPolygons(List<GeoLineString> rings)
		{
			var polygons = new List<List<GeoLineString>>();
			foreach (var ring in rings)
			{
				if (polygons.Count == 0 || SignedArea(ring.Points) < 0)
					polygons.Add(new List<GeoLineString>());
				polygons[polygons.Count - 1].Add(ring);
			}
			if (polygons.Count == 1)
				return new GeoPolygon(polygons[0]);
			return new GeoMultiPolygon(polygons.Select(p => new GeoPolygon(p)));
		}

		private static double SignedArea(IList<GeoPoint> points)
		{
			double sum = 0;
			for (int i = 0; i + 1 < points.Count; i++)
				sum += points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y;
			return sum / 2;
		}

		private static List<GeoPoint> ReadPoints(byte[] content, int offset, int count)
		{
			var points = new List<GeoPoint>();
			for (int i = 0; i < count; i++)
				points.Add(ReadPoint(content, offset + 16 * i));
			return points;
		}

		private static GeoPoint ReadPoint(byte[] content, int offset)
		{
			return new GeoPoint(BitConverter.ToDouble(content, offset), BitConverter.ToDouble(content, offset + 8));
		}

		/// <summary>
		/// Reads the rows of a dBASE table: text as trimmed strings, numbers as doubles, logicals as
		/// booleans, dates as DateTime; an empty value is null.
		/// </summary>
		private static List<Hashtable> ReadDbf(Stream stream)
		{
			var rows = new List<Hashtable>();
			try
			{
				var r = new BinaryReader(stream);
				var header = r.ReadBytes(32);
				if (header.Length < 32)
					throw new DbfException("The attribute table has no header.");
				int count = BitConverter.ToInt32(header, 4);
				int headerLength = BitConverter.ToInt16(header, 8);
				int recordLength = BitConverter.ToInt16(header, 10);

				var names = new List<string>();
				var types = new List<char>();
				var lengths = new List<int>();
				var fields = r.ReadBytes(headerLength - 32);
				for (int offset = 0; offset + 32 <= fields.Length && fields[offset] != 0x0D; offset += 32)
				{
					names.Add(Encoding.ASCII.GetString(fields, offset, 11).TrimEnd('\0', ' '));
					types.Add((char)fields[offset + 11]);
					lengths.Add(fields[offset + 16]);
				}

				for (int i = 0; i < count; i++)
				{
					var record = r.ReadBytes(recordLength);
					if (record.Length < recordLength)
						throw new DbfException("The attribute table ends before its last row.");
					var row = new Hashtable();
					for (int f = 0, offset = 1; f < names.Count; offset += lengths[f], f++)
						row[names[f]] = ParseValue(types[f], Encoding.UTF8.GetString(record, offset, lengths[f]).Trim());
					rows.Add(row);
				}
			}
			catch (Exception ex) when (!(ex is DbfException))
			{
				throw new DbfException("The attribute table cannot be read.", ex);
			}
			return rows;
		}

		private static object ParseValue(char type, string text)
		{
			if (text.Length == 0)
				return null;
			switch (char.ToUpperInvariant(type))
			{
				case 'N':
				case 'F':
					return double.Parse(text, CultureInfo.InvariantCulture);
				case 'L':
					return "TtYy".IndexOf(text[0]) >= 0;
				case 'D':
					return DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
				default:
					return text;
			}
		}
	}
}
