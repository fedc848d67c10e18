using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace C1.FlexMap
{
	/// <summary>
	/// Encodes geometries in the well-known binary format (WKB) and decodes them back.
	/// </summary>
	public static class WkCoder
	{
		/// <summary>
		/// The byte order of a WKB geometry; the value is the byte that starts it.
		/// </summary>
		public enum WkbByteOrder : byte
		{
			/// <summary>Most significant byte first (XDR).</summary>
			BigEndian = 0,
			/// <summary>Least significant byte first (NDR).</summary>
			LittleEndian = 1
		}

		/// <summary>
		/// Encodes a geometry as WKB in the byte order, written as a Base64 string.
		/// </summary>
		public static string ToBase64String(GeoGeometry geometry, WkbByteOrder byteOrder)
		{
			using (var stream = new MemoryStream())
			{
				Write(new BinaryWriter(stream), geometry, byteOrder);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// Decodes a geometry from WKB written as a Base64 string; either byte order is read.
		/// </summary>
		public static GeoGeometry FromBase64String(string s)
		{
			// Text that is not valid Base64 throws FormatException before any decoding.
			using (var stream = new MemoryStream(Convert.FromBase64String(s)))
			{
				return Read(new BinaryReader(stream));
			}
		}

		#region writing
		private static void Write(BinaryWriter w, GeoGeometry geometry, WkbByteOrder order)
		{
			// Every geometry, nested ones included, starts with its own byte-order byte.
			w.Write((byte)order);
			// The type is written as the numeric value of GeoGeometryType and read back by the
			// same cast.
			WriteBytes(w, BitConverter.GetBytes((uint)geometry.Type), order);
			switch (geometry.Type)
			{
				case GeoGeometryType.Point:
					WritePoint(w, (GeoPoint)geometry, order);
					break;
				case GeoGeometryType.LineString:
					WritePoints(w, ((GeoLineString)geometry).Points, order);
					break;
				case GeoGeometryType.Polygon:
					var rings = ((GeoPolygon)geometry).Rings;
					// A polygon is a ring count, then each ring as a point count and its points,
					// with no order byte or type per ring.
					WriteBytes(w, BitConverter.GetBytes((uint)rings.Count), order);
					foreach (var ring in rings)
						WritePoints(w, ring.Points, order);
					break;
				default:
					// Every other type is taken as a multi geometry. Each part is written as a
					// complete WKB geometry with its own header.
					var parts = ((GeoMultiGeometry)geometry).Geometries;
					WriteBytes(w, BitConverter.GetBytes((uint)parts.Count), order);
					foreach (var part in parts)
						Write(w, part, order);
					break;
			}
		}

		private static void WritePoints(BinaryWriter w, IList<GeoPoint> points, WkbByteOrder order)
		{
			WriteBytes(w, BitConverter.GetBytes((uint)points.Count), order);
			foreach (var p in points)
				WritePoint(w, p, order);
		}

		private static void WritePoint(BinaryWriter w, GeoPoint p, WkbByteOrder order)
		{
			WriteBytes(w, BitConverter.GetBytes(p.X), order);
			WriteBytes(w, BitConverter.GetBytes(p.Y), order);
		}

		private static void WriteBytes(BinaryWriter w, byte[] bytes, WkbByteOrder order)
		{
			// Bytes are reversed only when the machine order differs from the requested order,
			// such as big-endian output on a little-endian machine.
			if (BitConverter.IsLittleEndian != (order == WkbByteOrder.LittleEndian))
				Array.Reverse(bytes);
			w.Write(bytes);
		}
		#endregion

		#region reading
		private static GeoGeometry Read(BinaryReader r)
		{
			// Each nested part reads its own order byte, so a part may use a different order from
			// its parent.
			var order = (WkbByteOrder)r.ReadByte();
			var type = (GeoGeometryType)ReadUInt(r, order);
			switch (type)
			{
				case GeoGeometryType.Point:
					return ReadPoint(r, order);
				case GeoGeometryType.LineString:
					return ReadLine(r, order);
				case GeoGeometryType.Polygon:
					return ReadPolygon(r, order);
				case GeoGeometryType.MultiPoint:
					// Cast throws InvalidCastException when a part is not of the matching type.
					return new GeoMultiPoint(ReadParts(r, order).Cast<GeoPoint>());
				case GeoGeometryType.MultiLineString:
					return new GeoMultiLineString(ReadParts(r, order).Cast<GeoLineString>());
				case GeoGeometryType.MultiPolygon:
					return new GeoMultiPolygon(ReadParts(r, order).Cast<GeoPolygon>());
				default:
					// Type codes not listed here, such as the Z or M variants, throw.
					throw new NotSupportedException("WKB geometry type " + (uint)type + " is not supported.");
			}
		}

		private static List<GeoGeometry> ReadParts(BinaryReader r, WkbByteOrder order)
		{
			var count = ReadUInt(r, order);
			var parts = new List<GeoGeometry>();
			for (uint i = 0; i < count; i++)
				parts.Add(Read(r));
			return parts;
		}

		private static GeoPolygon ReadPolygon(BinaryReader r, WkbByteOrder order)
		{
			var count = ReadUInt(r, order);
			var rings = new List<GeoLineString>();
			for (uint i = 0; i < count; i++)
				rings.Add(ReadLine(r, order));
			return new GeoPolygon(rings);
		}

		private static GeoLineString ReadLine(BinaryReader r, WkbByteOrder order)
		{
			var count = ReadUInt(r, order);
			var points = new List<GeoPoint>();
			for (uint i = 0; i < count; i++)
				points.Add(ReadPoint(r, order));
			return new GeoLineString(points);
		}

		private static GeoPoint ReadPoint(BinaryReader r, WkbByteOrder order)
		{
			var x = BitConverter.ToDouble(ReadBytes(r, 8, order), 0);
			var y = BitConverter.ToDouble(ReadBytes(r, 8, order), 0);
			return new GeoPoint(x, y);
		}

		private static uint ReadUInt(BinaryReader r, WkbByteOrder order)
		{
			return BitConverter.ToUInt32(ReadBytes(r, 4, order), 0);
		}

		private static byte[] ReadBytes(BinaryReader r, int count, WkbByteOrder order)
		{
			var bytes = r.ReadBytes(count);
			// Short input throws rather than decoding a partial value.
			if (bytes.Length < count)
				throw new EndOfStreamException();
			if (BitConverter.IsLittleEndian != (order == WkbByteOrder.LittleEndian))
				Array.Reverse(bytes);
			return bytes;
		}
		#endregion
	}
}
