using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	/// <summary>
	/// A character map (PDF 1.7, 9.7.5 and 9.10.3): it splits a string into character codes by its
	/// code space ranges and maps codes to CIDs (an encoding CMap) or to text (a ToUnicode CMap).
	/// Codes of each length (1 to 4 bytes) keep their own mappings.
	/// </summary>
	internal abstract class CMapBase : IPdfIndirectSerializableObject
	{
		/// <summary>
		/// How the CMap's dictionary is written: inside begincmap/endcmap, or absent.
		/// </summary>
		internal enum DictSyntaxType
		{
			None,
			Begin,
		}

		/// <summary>
		/// The code space and the mappings of codes of one length.
		/// </summary>
		internal class CodeSpaceRange
		{
			public readonly List<(uint Low, uint High)> Ranges = new List<(uint, uint)>();
			public readonly SortedList<uint, string> CharMapping = new SortedList<uint, string>();
			public readonly SortedList<uint, uint> CidMapping = new SortedList<uint, uint>();
			public readonly SortedList<uint, uint> NotDefMapping = new SortedList<uint, uint>();

			public bool Contains(uint code) => Ranges.Any(r => code >= r.Low && code <= r.High);
		}

		internal readonly CodeSpaceRange[] CodeSpaceRanges = { new CodeSpaceRange(), new CodeSpaceRange(), new CodeSpaceRange(), new CodeSpaceRange() };

		public string Name { get; internal set; }

		public CIDSystemInfo CIDSystemInfo { get; internal set; }

		public int? WMode { get; internal set; }

		public int? CMapType { get; internal set; }

		internal DictSyntaxType? DictSyntax { get; set; }

		internal virtual PdfObjID OldObjID
		{
			get { return PdfObjID.Empty; }
			set { }
		}

		PdfObjID IPdfIndirectSerializableObject.OldObjID
		{
			get { return OldObjID; }
			set { OldObjID = value; }
		}

		void IPdfIndirectSerializableObject.Loaded(PdfDocument doc)
		{
		}

		/// <summary>
		/// Takes over the code space ranges of a base CMap (usecmap).
		/// </summary>
		internal void AssignCodeSpaceRanges(CMapBase source)
		{
			for (int i = 0; i < 4; i++)
			{
				CodeSpaceRanges[i].Ranges.Clear();
				CodeSpaceRanges[i].Ranges.AddRange(source.CodeSpaceRanges[i].Ranges);
			}
		}

		/// <summary>
		/// Reads one code from str at p: bytes are taken until the code falls in a code space range
		/// of its length. Without code space ranges, codes are 2 bytes long.
		/// </summary>
		internal bool ReadPdfCode(PdfString str, ref int p, out uint code)
		{
			code = 0;
			if (p >= str.Count)
				return false;
			bool anyRange = CodeSpaceRanges.Any(r => r.Ranges.Count > 0);
			for (int len = 1; len <= 4 && p + len <= str.Count; len++)
			{
				code = (code << 8) | str[p + len - 1];
				if (anyRange ? CodeSpaceRanges[len - 1].Contains(code) : len == 2)
				{
					p += len;
					return true;
				}
			}
			// A code in no range: one byte is used up, as the specification asks.
			code = str[p];
			p++;
			return true;
		}

		internal bool TryGetCID(uint code, out uint cid)
		{
			foreach (var r in CodeSpaceRanges)
			{
				if (r.CidMapping.TryGetValue(code, out cid) || r.NotDefMapping.TryGetValue(code, out cid))
					return true;
			}
			cid = 0;
			return false;
		}

		internal bool TryGetUnicode(uint code, out string unicode)
		{
			foreach (var r in CodeSpaceRanges)
			{
				if (r.CharMapping.TryGetValue(code, out unicode))
					return true;
			}
			unicode = null;
			return false;
		}

		/// <summary>
		/// Whether the two CMaps hold the same header and mappings.
		/// </summary>
		internal bool Compare(CMapBase other)
		{
			if (other == null || Name != other.Name || WMode != other.WMode || CMapType != other.CMapType)
				return false;
			for (int i = 0; i < 4; i++)
			{
				var a = CodeSpaceRanges[i];
				var b = other.CodeSpaceRanges[i];
				if (!a.CharMapping.SequenceEqual(b.CharMapping) || !a.CidMapping.SequenceEqual(b.CidMapping) || !a.NotDefMapping.SequenceEqual(b.NotDefMapping))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads a text CMap into a CMap object.
		/// </summary>
		internal class Reader
		{
			private readonly CMapBase _cmap;
			private readonly Stream _stream;

			public Reader(CMapBase cmap, Stream stream)
			{
				_cmap = cmap;
				_stream = stream;
			}

			public void ReadCMap()
			{
				var p = new CMapParser(_stream);
				p.ParseCMap();
				if (!string.IsNullOrEmpty(p.BaseCMapName))
				{
					var baseMap = CMap.GetPredefinedCMap(p.BaseCMapName);
					if (baseMap != null)
					{
						_cmap.AssignCodeSpaceRanges(baseMap);
						for (int i = 0; i < 4; i++)
						{
							foreach (var kv in baseMap.CodeSpaceRanges[i].CidMapping)
								_cmap.CodeSpaceRanges[i].CidMapping[kv.Key] = kv.Value;
						}
					}
				}
				_cmap.Name = p.CMapName;
				_cmap.CIDSystemInfo = p.CIDSystemInfo;
				_cmap.WMode = p.WMode;
				_cmap.CMapType = p.CMapType;
				_cmap.DictSyntax = p.DictSyntax;
				for (int i = 0; i < 4; i++)
				{
					var src = p.Ranges[i];
					var dst = _cmap.CodeSpaceRanges[i];
					dst.Ranges.AddRange(src.CodeSpace);
					foreach (var kv in src.CharMapping)
						dst.CharMapping[kv.Key] = new string(PdfUtil.ReadUTF16(kv.Value));
					foreach (var kv in src.CidMapping)
						dst.CidMapping[kv.Key] = kv.Value;
					foreach (var kv in src.NotDefMapping)
						dst.NotDefMapping[kv.Key] = kv.Value;
				}
			}
		}

		/// <summary>
		/// A CMap given by name (a predefined one) or by stream.
		/// </summary>
		internal class Parser : PdfObjParser<CMapBase, object>
		{
			public static readonly Parser Instance = new Parser();

			protected override bool TryParse(PdfParser parser, object value, out CMapBase obj)
			{
				if (value is string name)
				{
					obj = CMap.GetPredefinedCMap(name) ?? (CMapBase)new UnknownCMap(name);
					return true;
				}
				if (value is PdfStreamObject pso)
				{
					var cmap = new CCustomMap();
					cmap.Read(pso);
					obj = cmap;
					return true;
				}
				obj = null;
				return false;
			}
		}
	}
}
