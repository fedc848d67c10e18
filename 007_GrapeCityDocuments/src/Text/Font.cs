using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using C1.Util.DX.DirectWrite;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// An OpenType font (TrueType or CFF outlines) read from a file or from memory. The table
	/// directory and the naming, metric and style data are read when the font is parsed; other
	/// tables are read on demand into a <see cref="FontTables"/>.
	/// </summary>
	internal class Font : IC1FontFaceProvider
	{
		#region sfnt tags

		public const uint VersionTt = 0x00010000;
		public const uint TagTrueType = 0x74727565; // 'true'
		public const uint TagOTTO = 0x4F54544F; // 'OTTO'
		public const uint TagTtc = 0x74746366; // 'ttcf'
		public const uint TagWoff = 0x774F4646; // 'wOFF'
		public const uint TagWoff2 = 0x774F4632; // 'wOF2'

		#endregion

		private static int s_NextID;

		private readonly Dictionary<TableTag, (int Offset, int Length)> _tableRefs = new Dictionary<TableTag, (int, int)>();
		private readonly Dictionary<uint, (int Offset, int Length)> _otherTableRefs = new Dictionary<uint, (int, int)>();
		private FontFlags _flags;
		private HeaderTable _head;
		private HorizontalHeaderTable _hhea;
		private MaximumProfileTable _maxp;
		private Os2Table _os2;
		private NamingTable _name;
		private VerticalHeaderTable _vhea;
		private HashSet<int> _codePoints;

		internal Font(bool postScript, bool woff, bool collection)
		{
			InnerID = Interlocked.Increment(ref s_NextID);
			if (postScript)
				_flags |= FontFlags.PostScript;
			if (woff)
				_flags |= FontFlags.Compressed;
			if (collection)
				_flags |= FontFlags.Collection;
		}

		#region loading

		/// <summary>
		/// Reads a font (the first one of a collection) from a stream.
		/// </summary>
		/// <param name="stream">The font data.</param>
		/// <param name="fontIndex">Not used: the first font of a collection is read.</param>
		/// <param name="initCodeMap">Whether to collect the mapped code points at once.</param>
		public static Font FromStream(Stream stream, int fontIndex, bool initCodeMap)
		{
			using (var ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				return FontParser.FromArray(ms.ToArray(), initCodeMap, null);
			}
		}

		/// <summary>
		/// Reads the table directory at offset; table offsets are kept relative to p.
		/// </summary>
		internal unsafe void InitTableRefs(byte* p, int offset)
		{
			int count = BE.ReadUSHORT_Int(p + offset + 4);
			byte* rec = p + offset + 12;
			for (int i = 0; i < count; i++, rec += 16)
			{
				uint tag = BE.ReadULONG(rec);
				var entry = ((int)BE.ReadULONG(rec + 8), (int)BE.ReadULONG(rec + 12));
				var tableTag = TagFromValue(tag);
				if (tableTag != TableTag.Unknown)
					_tableRefs[tableTag] = entry;
				else
					_otherTableRefs[tag] = entry;
			}
		}

		/// <summary>
		/// Reads the header, metrics, OS/2, naming and vertical header tables, and the mapped code
		/// points when initCodeMap is set.
		/// </summary>
		internal unsafe void InitTableData(byte* p, bool initCodeMap, string[] glyphNames)
		{
			if (TryGetTable(p, TableTag.head, out var ph, out _))
				_head = new HeaderTable(ph);
			if (TryGetTable(p, TableTag.hhea, out var phh, out _))
				_hhea = new HorizontalHeaderTable(phh);
			if (TryGetTable(p, TableTag.maxp, out var pm, out _))
				_maxp = new MaximumProfileTable(pm);
			if (TryGetTable(p, TableTag.OS2, out var po, out var lo))
				_os2 = new Os2Table(po, lo);
			if (TryGetTable(p, TableTag.name, out var pn, out var ln))
				_name = new NamingTable(pn, ln);
			if (TryGetTable(p, TableTag.vhea, out var pv, out _))
				_vhea = new VerticalHeaderTable(pv);

			if (_head != null && _head.LongOffsets)
				_flags |= FontFlags.LongOffsets;
			if (_vhea != null && _tableRefs.ContainsKey(TableTag.vmtx))
				_flags |= FontFlags.Vertical;
			if (_os2 != null)
			{
				// fsType 2 is "restricted licence": the font may not be embedded.
				if ((_os2.TypeFlags & 0xF) == 2)
					_flags |= FontFlags.CannotEmbed;
				if ((_os2.TypeFlags & 0x100) != 0)
					_flags |= FontFlags.CannotSubset;
				int sel = _os2.SelectionFlags;
				if ((sel & 0x1) != 0)
					_flags |= FontFlags.Italic;
				if ((sel & 0x20) != 0)
					_flags |= FontFlags.Bold;
				if ((sel & 0x200) != 0)
					_flags |= FontFlags.Oblique;
				if (_os2.Panose != null && _os2.Panose.Length > 3 && _os2.Panose[3] == 9)
					_flags |= FontFlags.FixedPitch;
			}
			else if (_head != null)
			{
				if ((_head.MacStyle & 1) != 0)
					_flags |= FontFlags.Bold;
				if ((_head.MacStyle & 2) != 0)
					_flags |= FontFlags.Italic;
			}
			if (initCodeMap && TryGetTable(p, TableTag.cmap, out var pc, out _))
				_codePoints = ReadCodePoints(pc);
		}

		internal unsafe string ReadFullFontName(byte* p)
		{
			if (!TryGetTable(p, TableTag.name, out var pn, out var ln))
				return null;
			_name = new NamingTable(pn, ln);
			return FullFontName;
		}

		private unsafe bool TryGetTable(byte* p, TableTag tag, out byte* table, out int length)
		{
			if (_tableRefs.TryGetValue(tag, out var r) && r.Length > 0)
			{
				table = p + r.Offset;
				length = r.Length;
				return true;
			}
			table = null;
			length = 0;
			return false;
		}

		private static unsafe HashSet<int> ReadCodePoints(byte* pc)
		{
			var res = new HashSet<int>();
			new CharacterMappingTable(pc).AddUnicodeChars(res);
			return res;
		}

		/// <summary>
		/// The table tag for a 4-byte sfnt tag, Unknown for tables not read here.
		/// </summary>
		private static TableTag TagFromValue(uint tag)
		{
			string s = OpenTypeTableUtil.TagToString(tag);
			switch (s)
			{
				case "OS/2": return TableTag.OS2;
				case "CFF": return TableTag.CFF;
				case "SVG": return TableTag.SVG;
				case "cvt": return TableTag.cvt;
			}
			return Enum.TryParse(s, false, out TableTag t) && t <= TableTag.vmtx ? t : TableTag.Unknown;
		}

		/// <summary>
		/// Runs action over the font's bytes: the data held in memory or the mapped font file.
		/// </summary>
		private unsafe void WithData(byte[] data, Action<IntPtr> action)
		{
			data = data ?? FontData ?? File.ReadAllBytes(FontPath);
			fixed (byte* p = data)
				action((IntPtr)p);
		}

		/// <summary>
		/// Reads the tables into tables; the derived tables (GlyfDraw, CpalDraw, EblcPpem and the
		/// binary copies) are made from the tables they stand for.
		/// </summary>
		internal unsafe void LoadTables(FontTables tables, byte[] data, TableTag[] tags)
		{
			WithData(data, ptr =>
			{
				byte* p = (byte*)ptr;
				int numGlyphs = NumGlyphs;
				foreach (var tag in tags)
				{
					if (tables.IsLoaded(tag))
						continue;
					var table = ReadTable(p, tag, numGlyphs);
					if (table != null)
						tables.SetTable(tag, table);
				}
			});
		}

		private unsafe IFontTable ReadTable(byte* p, TableTag tag, int numGlyphs)
		{
			byte* t;
			int len;
			switch (tag)
			{
				case TableTag.GlyfDraw:
				case TableTag.glyf:
					if (!TryGetTable(p, TableTag.glyf, out t, out _) || !TryGetTable(p, TableTag.loca, out var pl, out _))
						return null;
					var loca = new LocaTable(pl, numGlyphs, LongOffsets);
					return tag == TableTag.glyf ? (IFontTable)new GlyphTable(t, loca, numGlyphs) : new GlyphDrawTable(t, loca, numGlyphs);
				case TableTag.CpalDraw:
					return TryGetTable(p, TableTag.CPAL, out t, out _) ? new CpalDrawTable(t) : null;
				case TableTag.EblcPpem:
					if (TryGetTable(p, TableTag.EBLC, out t, out _) || TryGetTable(p, TableTag.CBLC, out t, out _))
						return new EmbeddedBitmapPpemTable(t);
					return null;
				case TableTag.KernSubs:
					return TryGetTable(p, TableTag.kern, out t, out len) ? new BinaryTable(t, len, TableTag.kern) : null;
				case TableTag.BaseSubs:
					return TryGetTable(p, TableTag.BASE, out t, out len) ? new BinaryTable(t, len, TableTag.BASE) : null;
				case TableTag.GdefSubs:
					return TryGetTable(p, TableTag.GDEF, out t, out len) ? new BinaryTable(t, len, TableTag.GDEF) : null;
				case TableTag.GposSubs:
					return TryGetTable(p, TableTag.GPOS, out t, out len) ? new BinaryTable(t, len, TableTag.GPOS) : null;
				case TableTag.CBDT:
				case TableTag.EBDT:
					var lcTag = tag == TableTag.CBDT ? TableTag.CBLC : TableTag.EBLC;
					if (TryGetTable(p, tag, out t, out _) && TryGetTable(p, lcTag, out var plc, out _))
						return new EmbeddedBitmapDataTable(t, plc, tag == TableTag.CBDT);
					return null;
			}
			if (!TryGetTable(p, tag, out t, out len))
				return null;
			switch (tag)
			{
				case TableTag.BASE: return new BaselineTable(t);
				case TableTag.CFF: return new CffTable(t) { FontData = U.ReadBytes(t, len) };
				case TableTag.CFF2: return new Cff2Table(t);
				case TableTag.COLR: return new ColorTable(t);
				case TableTag.GDEF: return new GdefTable(t, numGlyphs);
				case TableTag.GPOS: return new GposTable(t);
				case TableTag.GSUB: return new GsubTable(t);
				case TableTag.JSTF: return new JustificationTable(t);
				case TableTag.LTSH: return new LinearThresholdTable(t);
				case TableTag.MERG: return new OpenType.MergeTable(t, len);
				case TableTag.OS2: return new Os2Table(t, len);
				case TableTag.SVG: return new ScalableVectorGraphicsTable(t);
				case TableTag.VDMX: return new VerticalDeviceMetricsTable(t);
				case TableTag.VORG: return new VerticalOriginTable(t);
				case TableTag.cmap: return new CharacterMappingTable(t);
				case TableTag.cvt: return new CvtTable(t, len);
				case TableTag.gasp: return new GaspTable(t);
				case TableTag.hdmx: return new HorizontalDeviceMetricsTable(t, numGlyphs);
				case TableTag.head: return new HeaderTable(t);
				case TableTag.hhea: return new HorizontalHeaderTable(t);
				case TableTag.hmtx: return new HorizontalMetricsTable(t, numGlyphs, NumberOfHMetrics, len);
				case TableTag.kern: return new KerningTable(t);
				case TableTag.maxp: return new MaximumProfileTable(t);
				case TableTag.name: return new NamingTable(t, len);
				case TableTag.post: return new PostTable(t, len, numGlyphs);
				case TableTag.sbix: return new StandardBitmapGraphicsTable(t, numGlyphs);
				case TableTag.vhea: return new VerticalHeaderTable(t);
				case TableTag.vmtx: return new VerticalMetricsTable(t, numGlyphs, NumOfLongVMetrics, len);
				case TableTag.CPAL:
				case TableTag.EBSC:
				case TableTag.fpgm:
				case TableTag.prep:
					return new BinaryTable(t, len, tag);
			}
			return null;
		}

		/// <summary>
		/// A new set of the given tables.
		/// </summary>
		public FontTables CreateFontTables(params TableTag[] tags)
		{
			var res = new FontTables(this);
			lock (this)
				LoadTables(res, null, tags);
			return res;
		}

		#endregion

		#region properties

		/// <summary>
		/// A number unique to this instance, used as a cache key.
		/// </summary>
		public int InnerID { get; }

		/// <summary>
		/// The file the font was read from, if any.
		/// </summary>
		public string FontPath { get; internal set; }

		/// <summary>
		/// The font's bytes when it was read from memory.
		/// </summary>
		public byte[] FontData { get; internal set; }

		/// <summary>
		/// Any object the caller attaches.
		/// </summary>
		public object Tag { get; set; }

		public FontFlags Flags => _flags;

		public bool PostScript => (_flags & FontFlags.PostScript) != 0;

		public bool LongOffsets => (_flags & FontFlags.LongOffsets) != 0;

		public bool CanEmbed => (_flags & FontFlags.CannotEmbed) == 0;

		public bool IsFixedPitch => (_flags & FontFlags.FixedPitch) != 0;

		public bool IsVerticalFont => (_flags & FontFlags.Vertical) != 0;

		public bool FontItalic => (_flags & FontFlags.Italic) != 0;

		public bool FontOblique => (_flags & FontFlags.Oblique) != 0;

		public bool HasGPOS => _tableRefs.ContainsKey(TableTag.GPOS);

		public int UnitsPerEm => _head?.UnitsPerEm ?? 1000;

		public int NumGlyphs => _maxp?.NumGlyphs ?? 0;

		public int NumberOfHMetrics => _hhea?.NumberOfHMetrics ?? 0;

		public int NumOfLongVMetrics => _vhea?.NumOfLongVMetrics ?? 0;

		public short HorizontalAscender => _hhea?.Ascender ?? 0;

		public short HorizontalDescender => _hhea?.Descender ?? 0;

		/// <summary>
		/// The line height without the gap: ascender minus descender.
		/// </summary>
		public int HorizontalHeight => HorizontalAscender - HorizontalDescender;

		public short TypoAscender => _os2?.TypoAscender ?? HorizontalAscender;

		/// <summary>
		/// The ascent in PDF glyph space (1000 units an em).
		/// </summary>
		public float AscentPdf => HorizontalAscender * 1000f / UnitsPerEm;

		public float DescentPdf => HorizontalDescender * 1000f / UnitsPerEm;

		public int AvgCharWidth => _os2?.AvgCharWidth ?? UnitsPerEm / 2;

		public int WeightClass => _os2?.WeightClass ?? ((_flags & FontFlags.Bold) != 0 ? 700 : 400);

		public int WidthClass => _os2?.WidthClass ?? 5;

		public FontFamilyClass FamilyClass => _os2?.FamilyClass ?? FontFamilyClass.NoClassification;

		/// <summary>
		/// The ten PANOSE digits (zeros when the font has no OS/2 table).
		/// </summary>
		public byte[] Panose => _os2?.Panose ?? new byte[10];

		/// <summary>
		/// Serif classes are 1 to 5 and 7 in the high byte of the family class.
		/// </summary>
		public bool IsSerifFont
		{
			get
			{
				int c = ((int)FamilyClass >> 8) & 0x7F;
				return c >= 1 && c <= 7 && c != 6;
			}
		}

		public bool IsScriptFont => (((int)FamilyClass >> 8) & 0x7F) == 10;

		public int FirstCharCode => _os2?.FirstCharIndex ?? 0;

		public int LastCharCode => _os2?.LastCharIndex ?? 0xFFFF;

		#endregion

		#region names

		public string FullFontName => GetName(4) ?? FontFamilyName;

		public string FontFamilyName => GetName(1);

		public string TypographicFamilyName => GetName(16) ?? FontFamilyName;

		private string GetName(int nameID)
		{
			return _name == null ? null : RetrieveNameByID(_name.NameRecords, nameID);
		}

		/// <summary>
		/// The text of the name, English (Windows, US) preferred, then any Windows or Unicode record.
		/// </summary>
		internal static string RetrieveNameByID(NamingTable.NameRecord[] nameRecords, int nameID)
		{
			string res = null;
			foreach (var r in nameRecords)
			{
				if (r.NameID != nameID || string.IsNullOrEmpty(r.Text))
					continue;
				if (r.PlatformID == 3 && r.LanguageID == 0x409)
					return r.Text;
				if (res == null || r.PlatformID == 3 || r.PlatformID == 0)
					res = r.Text;
			}
			return res;
		}

		public bool MatchFontFamilyName(string familyName)
		{
			return string.Equals(FontFamilyName, familyName, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(TypographicFamilyName, familyName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Whether the font file's name (without folder) is fileName.
		/// </summary>
		public bool EqualFileName(string fileName, CompareInfo compareInfo)
		{
			return FontPath != null && compareInfo.Compare(Path.GetFileName(FontPath), fileName, CompareOptions.IgnoreCase) == 0;
		}

		#endregion

		#region code points

		public bool ContainsCodePoint(int codePoint)
		{
			if (_codePoints == null)
			{
				var tables = CreateFontTables(TableTag.cmap);
				var set = new HashSet<int>();
				tables.Cmap?.AddUnicodeChars(set);
				_codePoints = set;
			}
			return _codePoints.Contains(codePoint);
		}

		/// <summary>
		/// End-user-defined character links are a Windows registry setting: there are none here.
		/// </summary>
		public FontLink ChooseEudcFontLink(int codePoint, bool embeddable)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// The font's bytes as a face for drawing text.
		/// </summary>
		public FontFace GetFontFace()
		{
			return new FontFace(FontData ?? File.ReadAllBytes(FontPath));
		}

		public override string ToString()
		{
			return FullFontName;
		}
	}
}
