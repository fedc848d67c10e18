using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Common structures of the OpenType layout tables (coverage, class definitions, lookups,
	/// script and feature lists, bitmap metrics) and tag conversions.
	/// </summary>
	internal static unsafe class OpenTypeTableUtil
	{
		#region ** tags

		/// <summary>
		/// The four bytes of a tag as text, trailing spaces removed.
		/// </summary>
		internal static string TagToString(uint value)
		{
			// E.g. the bytes 'c', 'v', 't', ' ' give "cvt".
			var chars = new char[] { (char)(value >> 24), (char)((value >> 16) & 0xFF), (char)((value >> 8) & 0xFF), (char)(value & 0xFF) };
			return new string(chars).TrimEnd(' ');
		}

		internal static uint StringToTag(string tag)
		{
			// null becomes four spaces; a shorter tag is padded with spaces and a longer one cut
			// to four characters, the reverse of TagToString.
			tag = (tag ?? string.Empty).PadRight(4).Substring(0, 4);
			return ((uint)tag[0] << 24) | ((uint)tag[1] << 16) | ((uint)tag[2] << 8) | tag[3];
		}

		private static T FromValue<T>(uint value, T unknown) where T : struct
		{
			// '/' maps to '2' so a tag such as "OS/2" finds the member OS2.
			var name = TagToString(value).Replace('/', '2');
			// Case counts, as tags are case-sensitive; IsDefined is needed because TryParse also
			// takes a numeric string and returns an undefined value.
			return Enum.TryParse(name, false, out T res) && Enum.IsDefined(typeof(T), res) ? res : unknown;
		}

		internal static ScriptTag ScriptTagFromValue(uint value) => FromValue(value, ScriptTag.Unknown);

		internal static FeatureTag FeatureTagFromValue(uint value) => FromValue(value, default(FeatureTag));

		internal static BaselineTag BaselineTagFromValue(uint value) => FromValue(value, default(BaselineTag));

		internal static LangSysTag LangSysTagFromValue(uint value) => FromValue(value, LangSysTag.Unknown);

		internal static SbixTag SbixTagFromValue(uint value) => FromValue(value, SbixTag.Unknown);

		internal static uint SbixTagToValue(SbixTag tag) => StringToTag(tag.ToString());

		/// <summary>
		/// The tag's four bytes; the enum names CFF, OS2, SVG and cvt stand for "CFF ", "OS/2",
		/// "SVG " and "cvt ".
		/// </summary>
		internal static uint TableTagToValue(TableTag tag)
		{
			switch (tag)
			{
				// An enum name can't hold '/', so this tag is spelled out; the others come from
				// the name, padded to four characters.
				case TableTag.OS2:
					return StringToTag("OS/2");
				default:
					return StringToTag(tag.ToString());
			}
		}

		#endregion

		#region ** script and feature lists

		internal static ScriptTable[] ReadScriptList(byte* p)
		{
			int count = BE.ReadUSHORT_Int(p);
			var res = new ScriptTable[count];
			for (int i = 0; i < count; i++)
			{
				// Each record is a 4-byte tag and a 2-byte offset from the start of the list.
				byte* rec = p + 2 + i * 6;
				res[i] = new ScriptTable(ScriptTagFromValue(BE.ReadULONG(rec)), p + BE.ReadUSHORT_Int(rec + 4));
			}
			return res;
		}

		internal static FeatureTable[] ReadFeatureList(byte* p)
		{
			int count = BE.ReadUSHORT_Int(p);
			var res = new FeatureTable[count];
			for (int i = 0; i < count; i++)
			{
				// The same 6-byte records as the script list.
				byte* rec = p + 2 + i * 6;
				res[i] = new FeatureTable(FeatureTagFromValue(BE.ReadULONG(rec)), p + BE.ReadUSHORT_Int(rec + 4));
			}
			return res;
		}

		/// <summary>
		/// A language system: the required feature and the indexes of its features.
		/// </summary>
		public class LangSysTable
		{
			internal LangSysTable(LangSysTag tag, byte* p)
			{
				Tag = tag;
				// The field at offset 0 is not read.
				RequiredFeatureIndex = BE.ReadUSHORT_Int(p + 2);
				int count = BE.ReadUSHORT_Int(p + 4);
				FeatureIndexes = new ushort[count];
				for (int i = 0; i < count; i++)
					FeatureIndexes[i] = BE.ReadUSHORT(p + 6 + i * 2);
			}

			public LangSysTag Tag { get; }

			public int RequiredFeatureIndex { get; }

			public ushort[] FeatureIndexes { get; }
		}

		public class ScriptTable
		{
			internal ScriptTable(ScriptTag tag, byte* p)
			{
				ScriptTag = tag;
				int defOffset = BE.ReadUSHORT_Int(p);
				// A zero offset means no default language system, and DefaultLangSys stays null.
				if (defOffset != 0)
					DefaultLangSys = new LangSysTable(LangSysTag.Default, p + defOffset);
				int count = BE.ReadUSHORT_Int(p + 2);
				LangSysList = new LangSysTable[count];
				for (int i = 0; i < count; i++)
				{
					byte* rec = p + 4 + i * 6;
					// Language system offsets count from the script table, not from the record.
					LangSysList[i] = new LangSysTable(LangSysTagFromValue(BE.ReadULONG(rec)), p + BE.ReadUSHORT_Int(rec + 4));
				}
			}

			public ScriptTag ScriptTag { get; }

			public LangSysTable DefaultLangSys { get; }

			public LangSysTable[] LangSysList { get; }
		}

		public class FeatureTable
		{
			internal FeatureTable(FeatureTag tag, byte* p)
			{
				FeatureTag = tag;
				// The field at offset 0 is not read; the lookup count follows it.
				int count = BE.ReadUSHORT_Int(p + 2);
				LookupIndexes = new ushort[count];
				for (int i = 0; i < count; i++)
					LookupIndexes[i] = BE.ReadUSHORT(p + 4 + i * 2);
			}

			public FeatureTag FeatureTag { get; }

			public ushort[] LookupIndexes { get; }
		}

		#endregion

		#region ** coverage and class definitions

		/// <summary>
		/// The glyphs a subtable applies to, in coverage-index order.
		/// </summary>
		public class CoverageTable
		{
			private readonly ushort[] _glyphs;

			internal CoverageTable(byte* p)
			{
				int format = BE.ReadUSHORT_Int(p);
				int count = BE.ReadUSHORT_Int(p + 2);
				if (format == 1)
				{
					_glyphs = new ushort[count];
					for (int i = 0; i < count; i++)
						_glyphs[i] = BE.ReadUSHORT(p + 4 + i * 2);
				}
				else if (format == 2)
				{
					// Ranges are expanded in order, so a glyph's position in the array is its
					// coverage index; e.g. ranges 10–12 and 20–21 give indexes 0–2 and 3–4. A
					// range with end below start adds nothing.
					var list = new List<ushort>();
					for (int i = 0; i < count; i++)
					{
						byte* rec = p + 4 + i * 6;
						int start = BE.ReadUSHORT_Int(rec), end = BE.ReadUSHORT_Int(rec + 2);
						for (int g = start; g <= end; g++)
							list.Add((ushort)g);
					}
					_glyphs = list.ToArray();
				}
				else
				{
					// An unknown format covers nothing, so IndexOf returns -1 for every glyph.
					_glyphs = Array.Empty<ushort>();
				}
			}

			public int GlyphCount => _glyphs.Length;

			public ushort[] Glyphs => _glyphs;

			/// <summary>
			/// The glyph's coverage index, or -1 when the glyph is not covered.
			/// </summary>
			public int IndexOf(ushort glyph)
			{
				// The binary search needs the glyphs in ascending order, as the coverage formats
				// store them.
				return Array.BinarySearch(_glyphs, glyph) is int i && i >= 0 ? i : -1;
			}
		}

		/// <summary>
		/// Glyph classes; a glyph not listed is in class 0.
		/// </summary>
		public class ClassDefTable
		{
			private readonly Dictionary<ushort, ushort> _classes = new Dictionary<ushort, ushort>();

			/// <param name="p">The table.</param>
			/// <param name="mergTable">true in a MERG table, whose classes are read the same way.</param>
			internal ClassDefTable(byte* p, bool mergTable)
			{
				int format = BE.ReadUSHORT_Int(p);
				if (format == 1)
				{
					int start = BE.ReadUSHORT_Int(p + 2);
					int count = BE.ReadUSHORT_Int(p + 4);
					for (int i = 0; i < count; i++)
						_classes[(ushort)(start + i)] = BE.ReadUSHORT(p + 6 + i * 2);
				}
				else if (format == 2)
				{
					int count = BE.ReadUSHORT_Int(p + 2);
					for (int i = 0; i < count; i++)
					{
						byte* rec = p + 4 + i * 6;
						int start = BE.ReadUSHORT_Int(rec), end = BE.ReadUSHORT_Int(rec + 2);
						ushort cls = BE.ReadUSHORT(rec + 4);
						// A later range overwrites an earlier one where they overlap; an unknown
						// format leaves every glyph in class 0.
						for (int g = start; g <= end; g++)
							_classes[(ushort)g] = cls;
					}
				}
			}

			public int GetClass(ushort glyph)
			{
				return _classes.TryGetValue(glyph, out var cls) ? cls : 0;
			}
		}

		/// <summary>
		/// A lookup: its type, flags and subtables, which each lookup type reads itself.
		/// </summary>
		public abstract class LookupTable
		{
			internal LookupTable(byte* p, int lookupType)
			{
				LookupType = lookupType;
				Flags = BE.ReadUSHORT_Int(p + 2);
				int count = BE.ReadUSHORT_Int(p + 4);
				// Flag 0x10: the mark filtering set index follows the subtable offsets; e.g. 3
				// subtables put it at 6 + 3 × 2 = 12.
				if ((Flags & 0x10) != 0)
					MarkFilteringSet = BE.ReadUSHORT(p + 6 + count * 2);
				ReadSubtables(p, p + 6, count);
			}

			/// <summary>
			/// For a lookup built in code rather than read from a table.
			/// </summary>
			internal LookupTable(int lookupType, int flags, ushort markFilteringSet)
			{
				LookupType = lookupType;
				Flags = flags;
				MarkFilteringSet = markFilteringSet;
			}

			/// <param name="offsetBase">The lookup table, where the offsets start.</param>
			/// <param name="p">The first subtable offset.</param>
			protected abstract void ReadSubtables(byte* offsetBase, byte* p, int subtableCount);

			public int LookupType { get; }

			public int Flags { get; }

			public ushort MarkFilteringSet { get; }
		}

		#endregion

		#region ** bitmap metrics

		public class SmallGlyphMetrics
		{
			public byte Height, Width;
			public sbyte BearingX, BearingY;
			public byte Advance;

			internal SmallGlyphMetrics(byte* p)
			{
				Height = p[0];
				Width = p[1];
				BearingX = (sbyte)p[2];
				BearingY = (sbyte)p[3];
				Advance = p[4];
			}

			/// <summary>
			/// Writes the 5 bytes in the order the constructor reads them, so reading and writing
			/// round-trip.
			/// </summary>
			internal void Serialize(FontWriter fw)
			{
				fw.WriteBYTE(Height);
				fw.WriteBYTE(Width);
				fw.WriteSBYTE(BearingX);
				fw.WriteSBYTE(BearingY);
				fw.WriteBYTE(Advance);
			}
		}

		public class BigGlyphMetrics
		{
			public byte Height, Width;
			public sbyte HoriBearingX, HoriBearingY;
			public byte HoriAdvance;
			public sbyte VertBearingX, VertBearingY;
			public byte VertAdvance;

			internal BigGlyphMetrics(byte* p)
			{
				Height = p[0];
				Width = p[1];
				HoriBearingX = (sbyte)p[2];
				HoriBearingY = (sbyte)p[3];
				HoriAdvance = p[4];
				VertBearingX = (sbyte)p[5];
				VertBearingY = (sbyte)p[6];
				VertAdvance = p[7];
			}

			/// <summary>
			/// The same 8-byte order as the constructor.
			/// </summary>
			internal void Serialize(FontWriter fw)
			{
				fw.WriteBYTE(Height);
				fw.WriteBYTE(Width);
				fw.WriteSBYTE(HoriBearingX);
				fw.WriteSBYTE(HoriBearingY);
				fw.WriteBYTE(HoriAdvance);
				fw.WriteSBYTE(VertBearingX);
				fw.WriteSBYTE(VertBearingY);
				fw.WriteBYTE(VertAdvance);
			}
		}

		/// <summary>
		/// The 12 bytes of line metrics of a bitmap size record.
		/// </summary>
		public struct SbitLineMetrics
		{
			private readonly byte[] _data;

			internal SbitLineMetrics(byte* p)
			{
				// All 12 bytes are kept so Serialize writes back the fields that have no property
				// too.
				_data = U.ReadBytes(p, 12);
			}

			public sbyte Ascender => (sbyte)_data[0];

			public sbyte Descender => (sbyte)_data[1];

			public byte WidthMax => _data[2];

			internal void Serialize(FontWriter fw)
			{
				fw.WriteDATA(_data);
			}
		}

		#endregion
	}
}
