/*
 * Loads, caches and converts PDF character encoding maps (CMaps). Text CMaps are parsed either by
 * Reader (Load) or by CMapParser (Compile). Compile writes a compact binary form in a fixed order:
 * header fields, character mappings for four code-space ranges, then four CID lists and four
 * notdef lists. LoadBinary reads that layout back in the same order, optionally through a
 * DeflateStream. Predefined CMaps come from a lock-guarded static cache. On a cache miss the cache
 * is filled from the PdfDocument provider first, then from an embedded compressed resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using static GrapeCity.Documents.Pdf.Text.CMap.CMapBase;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	/// <summary>
	/// Represents a character encoding mapping.
	/// </summary>
	/// <remarks>
    /// For more info, see Adobe Technical Note #5014,
	/// "Adobe CMap and CIDFont Files Specification", v.1.0, October 1993.
	/// </remarks>
	internal class CMap : CMapBase
	{
		#region working with predefined CMaps

		// collection of PDF "standard" character encodings
		private static readonly Dictionary<string, CMap> s_StandardCMaps
			= new Dictionary<string, CMap>();

		/// <summary>
		/// Both identity maps are resolved once, by the static constructor, through the same
		/// provider/resource lookup and cache as any other predefined name; they stay null if
		/// neither source supplies them.
		/// </summary>
		internal static readonly CMap IdentityH;
		internal static readonly CMap IdentityV;

		static CMap()
		{
			IdentityH = GetPredefinedCMap("Identity-H");
			IdentityV = GetPredefinedCMap("Identity-V");
		}

		#endregion

		#region ctor

		/// <summary>
		/// Instances are created only by LoadBinary and Load, which fill in every field after
		/// construction.
		/// </summary>
		private CMap() { }

		#endregion

		#region private methods

		#region loading from binary format

		/// <summary>
		/// Reads the three blocks WriteList emits, in the same order: single pairs, runs (start,
		/// length, first value, with each next key getting the next value), and run lists (start,
		/// length, then one explicit value per key). Example: run (100, 3, 7) yields 100→7, 101→8,
		/// 102→9. The indexer overwrites any existing key.
		/// </summary>
		private static void ReadList(GcBinaryReader br, SortedList<uint, uint> list)
		{
			int count = br.Read7BitEncodedInt();
			for (int i = 0; i < count; i++)
			{
				int cid = br.Read7BitEncodedInt();
				int ind = br.Read7BitEncodedInt();
				list[(uint)cid] = (uint)ind;
			}
			count = br.Read7BitEncodedInt();
			for (int i = 0; i < count; i++)
			{
				int cid = br.Read7BitEncodedInt();
				int len = br.Read7BitEncodedInt();
				int ind = br.Read7BitEncodedInt();
				for (int j = 0; j < len; j++)
				{
					list[(uint)(cid + j)] = (uint)(ind + j);
				}
			}
			count = br.Read7BitEncodedInt();
			for (int i = 0; i < count; i++)
			{
				int cid = br.Read7BitEncodedInt();
				int len = br.Read7BitEncodedInt();
				for (int j = 0; j < len; j++)
				{
					uint ind = (uint)br.Read7BitEncodedInt();
					list[(uint)(cid + j)] = ind;
				}
			}
		}

		#endregion

		#region converting to binary format

		/// <summary>
		/// Length prefix followed by the raw bytes; ReadPdfString inside LoadBinary reads exactly
		/// this shape back.
		/// </summary>
		private static void WritePdfString(GcBinaryWriter bw, PdfString ps)
		{
			bw.Write7BitEncodedInt(ps.Count);
			byte[] b = ps.ToArray();
			bw.Write(b, 0, b.Length);
		}

		/// <summary>
		/// For each of the four ranges, splits the sorted CharMapping keys into blocks of
		/// consecutive codes. Inside a block, a sub-run continues while each value is the previous
		/// byte string plus one. Each block is then written as a single entry, one run, a run list,
		/// or several runs, whichever the size estimate favours.
		/// </summary>
		private static void WriteCharMapping(GcBinaryWriter bw, CMapParser mp)
		{
			// True when ps2 equals ps1 treated as a big-endian number plus one, with carry.
			// Example: <00FF> becomes <0100>, which matches ps2 = <0100>. An all-0xFF string wraps
			// to all zeros.
			bool CompareStrings(PdfString ps1, PdfString ps2)
			{
				byte[] b = ps1.ToArray();
				// try to increment ps1 string by one
				for (int i = b.Length - 1; i >= 0; i--)
				{
					b[i]++;
					if (b[i] != 0)
					{
						break; // we are done, no overflow
					}
				}
				return b.SequenceEqual(ps2);
			}

			// Exactly four code-space ranges are written; LoadBinary reads the same four in the
			// same order.
			for (int i = 0; i < 4; i++)
			{
				var r = mp.Ranges[i];
				var seqs = new List<Tuple<uint, PdfString>>();
				var runs = new List<Tuple<uint, uint, PdfString>>();
				var runLists = new List<Tuple<uint, uint, PdfString[]>>();

				var keys = r.CharMapping.Keys;
				var values = r.CharMapping.Values;
				for (int j = 0; j < keys.Count;)
				{
					uint start = keys[j];
					int seqLength = 1;
					int wordStart = (int)j;
					int runStart = (int)j;
					j++;
					var overLists = new List<Tuple<uint, uint>>();
					// Extends the block only while the next key equals start plus the current
					// length, so any gap in codes starts a new block. Each break in the increment
					// pattern closes a sub-run, stored as (index, length).
					for (; j < keys.Count && keys[j] - start == seqLength; j++, seqLength++)
					{
						if (!CompareStrings(values[j - 1], values[j]))
						{
							overLists.Add(new Tuple<uint, uint>((uint)runStart, (uint)(j - runStart)));
							runStart = (int)j;
						}
					}
					// Closes the final sub-run, so overLists always holds at least one entry.
					overLists.Add(new Tuple<uint, uint>((uint)runStart, (uint)(j - runStart)));
					if (seqLength == 1)
					{
						seqs.Add(new Tuple<uint, PdfString>(start, values[wordStart]));
					}
					else
					{
						if (overLists.Count <= 1)
						{
							runs.Add(new Tuple<uint, uint, PdfString>(start, (uint)seqLength, values[wordStart]));
						}
						else
						{
							// Compares item counts: a run list costs start, length and one string
							// per key, while splitting costs three items per sub-run. Example: 4
							// keys in 3 sub-runs gives 6 < 9, so a run list is used. 10 keys in 2
							// sub-runs gives 12 ≥ 6, so two runs are written.
							int reqSize = 2 + seqLength;
							int singleValueSize = overLists.Count * 3;
							if (reqSize < singleValueSize)
							{
								PdfString[] strs = new PdfString[seqLength];
								for (int k = 0; k < seqLength; k++)
								{
									strs[k] = values[wordStart + k];
								}
								runLists.Add(new Tuple<uint, uint, PdfString[]>(start, (uint)seqLength, strs));
							}
							else
							{
								for (int k = 0; k < overLists.Count; k++)
								{
									var obj = overLists[k];
									// Item1 is an index into keys/values, not a character code, so
									// the sub-run's code and first value are looked up through it.
									runs.Add(new Tuple<uint, uint, PdfString>(keys[(int)obj.Item1], obj.Item2, values[(int)obj.Item1]));
								}
							}
						}
					}
				}

				// The order seqs, runs, runLists must match the three reading loops in LoadBinary.
				bw.Write7BitEncodedInt(seqs.Count);
				foreach (var p in seqs)
				{
					bw.Write7BitEncodedInt((int)p.Item1);
					WritePdfString(bw, p.Item2);
				}
				bw.Write7BitEncodedInt(runs.Count);
				foreach (var p in runs)
				{
					bw.Write7BitEncodedInt((int)p.Item1);
					bw.Write7BitEncodedInt((int)p.Item2);
					WritePdfString(bw, p.Item3);
				}
				bw.Write7BitEncodedInt(runLists.Count);
				foreach (var p in runLists)
				{
					bw.Write7BitEncodedInt((int)p.Item1);
					bw.Write7BitEncodedInt((int)p.Item2);
					for (int k = 0; k < p.Item3.Length; k++)
					{
						WritePdfString(bw, p.Item3[k]);
					}
				}
			}
		}

		/// <summary>
		/// Same block and sub-run grouping as WriteCharMapping, but for integer values, where a
		/// sub-run continues while each value is exactly one more than the previous. The output
		/// layout is what ReadList consumes.
		/// </summary>
		private static void WriteList(GcBinaryWriter bw, SortedList<uint, uint> list)
		{
			var seqs = new List<Tuple<uint, uint>>();
			var runs = new List<Tuple<uint, uint, uint>>();
			var runLists = new List<Tuple<uint, uint, uint[]>>();

			var keys = list.Keys;
			var values = list.Values;
			for (int i = 0; i < keys.Count;)
			{
				uint start = keys[i];
				int seqLength = 1;
				int wordStart = (int)i;
				int runStart = (int)i;
				i++;
				var overLists = new List<Tuple<uint, uint>>();
				for (; i < keys.Count && keys[i] - start == seqLength; i++, seqLength++)
				{
					// Unsigned subtraction: a decreasing or equal value wraps or gives zero, and
					// neither equals 1, so either one ends the sub-run.
					if (values[i] - values[i - 1] != 1)
					{
						overLists.Add(new Tuple<uint, uint>((uint)runStart, (uint)(i - runStart)));
						runStart = (int)i;
					}
				}
				overLists.Add(new Tuple<uint, uint>((uint)runStart, (uint)(i - runStart)));
				if (seqLength == 1)
				{
					seqs.Add(new Tuple<uint, uint>(start, values[wordStart]));
				}
				else
				{
					if (overLists.Count <= 1)
					{
						runs.Add(new Tuple<uint, uint, uint>(start, (uint)seqLength, values[wordStart]));
					}
					else
					{
						int reqSize = 2 + seqLength;
						int singleValueSize = overLists.Count * 3;
						if (reqSize < singleValueSize)
						{
							uint[] vals = new uint[seqLength];
							for (int j = 0; j < seqLength; j++)
							{
								vals[j] = values[wordStart + j];
							}
							runLists.Add(new Tuple<uint, uint, uint[]>(start, (uint)seqLength, vals));
						}
						else
						{
							for (int j = 0; j < overLists.Count; j++)
							{
								var obj = overLists[j];
								runs.Add(new Tuple<uint, uint, uint>(keys[(int)obj.Item1], obj.Item2, values[(int)obj.Item1]));
							}
						}
					}

				}
			}

			bw.Write7BitEncodedInt(seqs.Count);
			foreach (var p in seqs)
			{
				bw.Write7BitEncodedInt((int)p.Item1);
				bw.Write7BitEncodedInt((int)p.Item2);
			}
			bw.Write7BitEncodedInt(runs.Count);
			foreach (var p in runs)
			{
				bw.Write7BitEncodedInt((int)p.Item1);
				bw.Write7BitEncodedInt((int)p.Item2);
				bw.Write7BitEncodedInt((int)p.Item3);
			}
			bw.Write7BitEncodedInt(runLists.Count);
			foreach(var p in runLists)
			{
				bw.Write7BitEncodedInt((int)p.Item1);
				bw.Write7BitEncodedInt((int)p.Item2);
				for (int i = 0; i < p.Item3.Length; i++)
				{
					bw.Write7BitEncodedInt((int)p.Item3[i]);
				}
			}
		}

		#endregion

		#endregion

		#region internal methods

		/// <summary>
		/// The lock makes lookup and insertion atomic across threads. Monitor locks are reentrant,
		/// so LoadBinary's nested call for a base CMap on the same thread does not block. The
		/// lookup order is cache, then user provider, then embedded resource. A null result is
		/// cached too, so an unknown name is not searched for again.
		/// </summary>
		internal static CMap GetPredefinedCMap(string name)
		{
			lock (s_StandardCMaps)
			{
				CMap cmap;
				if (s_StandardCMaps.TryGetValue(name, out cmap))
				{
					return cmap;
				}

				// let the user override the implementation through PdfDocument property:
				if (PdfDocument.CMapProvider != null)
				{
					cmap = PdfDocument.CMapProvider.GetCMap(name);
				}

				if (cmap == null)
				{
					// The resource name is a fixed prefix plus the CMap name. The data is Compile
					// output stored deflate-compressed, hence compressed: true.
					using (var s = typeof(CMap).Assembly.GetManifestResourceStream("C1.Win.Document.pdf.Resources.StandardCMaps." + name))
					{
						if (s != null)
						{
							cmap = LoadBinary(s, true);
						}
					}
				}

				// Add cannot hit a duplicate key because TryGetValue failed under the same lock.
				s_StandardCMaps.Add(name, cmap);
				return cmap;
			}
		}

		#endregion

		#region public API

		/// <summary>
		/// Compiles a character encoding map to a binary form.
		/// </summary>
		/// <param name="srcStream">Text CMap stream.</param>
		/// <param name="dstStream">A stream to receive a binary representation of the CMap.</param>
		/// <param name="checkAfter">Try to read the binary data from the output stream after writing the data.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static void Compile(Stream srcStream, Stream dstStream, bool checkAfter = false)
		{
			// The whole text CMap is parsed before anything is written.
			CMapParser p = new CMapParser(srcStream);
			p.ParseCMap();
			using (GcBinaryWriter bw = new GcBinaryWriter(dstStream, new UTF8Encoding(false), true))
			{
				bw.WriteNullableString(p.CMapName);
				bw.WriteNullableString(p.BaseCMapName);
				bw.WriteNullableEnum(p.DictSyntax);
				bw.WriteNullableInt(p.CMapType);
				bw.WriteNullableInt(p.WMode);
				// The flag is true when there is no CIDSystemInfo; LoadBinary reads it as noInfo
				// and skips the three fields.
				if (p.CIDSystemInfo == null)
				{
					bw.Write(true);
				}
				else
				{
					bw.Write(false);
					bw.WriteNullableString(p.CIDSystemInfo.Registry);
					bw.WriteNullableString(p.CIDSystemInfo.Ordering);
					bw.Write(p.CIDSystemInfo.Supplement);
				}
				WriteCharMapping(bw, p);
				// All CID lists come first and all notdef lists second, matching the two loops at
				// the end of LoadBinary.
				for (int i = 0; i < 4; i++)
				{
					WriteList(bw, p.Ranges[i].CidMapping);
				}
				for (int i = 0; i < 4; i++)
				{
					WriteList(bw, p.Ranges[i].NotDefMapping);
				}
			}
			// Verifies the round trip by re-parsing the text source with Load, reading the binary
			// back, and comparing the two maps. Both streams must be seekable, and dstStream must
			// start with this CMap, because both streams are rewound to position 0.
			if(checkAfter)
			{
				srcStream.Seek(0, SeekOrigin.Begin);
				var cmap = CMap.Load(srcStream);
				dstStream.Seek(0, SeekOrigin.Begin);
				var cmap2 = CMap.LoadBinary(dstStream);
				if (!cmap.Compare(cmap2))
					throw new Exception("CMap [" + p.CMapName + "] was corrupted after converting to a binary form, check CMap.Compile(...) method.");
			}
		}

		/// <summary>
		/// Loads a character encoding map from a binary format.
		/// </summary>
		/// <param name="stream">A stream with binary representation of the CMap.</param>
		/// <param name="compressed">Deflate the data before reading.</param>
		/// <returns>The character encoding map read from the stream.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static CMap LoadBinary(Stream stream, bool compressed = false)
		{
			DeflateStream ds = null;
			try
			{
				if(compressed)
				{
					ds = new DeflateStream(stream, CompressionMode.Decompress, true);
					stream = ds;
				}

				CMap cmap = new CMap();

				// Loops because Read may return fewer bytes than requested. If the stream ends
				// early, the remaining bytes stay zero.
				PdfString ReadPdfString(GcBinaryReader br)
				{
					int l = br.Read7BitEncodedInt();
					byte[] buf = new byte[l];
					int total = 0;
					while (total < l)
					{
						int n = br.Read(buf, total, l - total);
						if (n <= 0)
						{
							break;
						}
						total += n;
					}
					return new PdfString(buf);
				}

				using (GcBinaryReader br = new GcBinaryReader(stream, new UTF8Encoding(false), true))
				{

					cmap.Name = br.ReadNullableString();
					string baseCMapName = br.ReadNullableString();
					// The base map's code-space ranges are copied before this map's own mappings
					// are read. The base is fetched through GetPredefinedCMap, so it is cached
					// too.
					if (!string.IsNullOrEmpty(baseCMapName))
					{
						var baseMap = GetPredefinedCMap(baseCMapName);
						if (baseMap != null)
						{
							cmap.AssignCodeSpaceRanges(baseMap);
						}
					}
					cmap.DictSyntax = br.ReadNullableEnum<DictSyntaxType>();
					cmap.CMapType = br.ReadNullableInt();
					cmap.WMode = br.ReadNullableInt();
					bool noInfo = br.ReadBoolean();
					if (noInfo)
					{
						cmap.CIDSystemInfo = null;
					}
					else
					{
						string registry = br.ReadNullableString();
						string ordering = br.ReadNullableString();
						int supplement = br.ReadInt32();
						cmap.CIDSystemInfo = new CIDSystemInfo(registry, ordering, supplement);
					}
					// Mirrors WriteCharMapping per range: single entries, runs, then run lists.
					// Each byte string is decoded through PdfUtil.ReadUTF16 into a .NET string.
					for (int i = 0; i < 4; i++)
					{
						var range = cmap.CodeSpaceRanges[i];
						int cnt = br.Read7BitEncodedInt();
						for(int k = 0; k < cnt; k++)
						{
							int ch = br.Read7BitEncodedInt();
							var str = ReadPdfString(br);
							range.CharMapping[(uint)ch] = new string(PdfUtil.ReadUTF16(str));
						}
						cnt = br.Read7BitEncodedInt();
						for (int k = 0; k < cnt; k++)
						{
							int ch = br.Read7BitEncodedInt();
							int len = br.Read7BitEncodedInt();
							var ps = ReadPdfString(br);
							// Each key in the run receives the current string. The next string is
							// a copy incremented by one as a big-endian number with carry, the
							// inverse of CompareStrings. Example: start 0x20, length 2, <0041>
							// gives 0x20 from <0041> and 0x21 from <0042>.
							for (int j = 0; j < len; j++)
							{
								range.CharMapping[(uint)(ch + j)] = new string(PdfUtil.ReadUTF16(ps));
								var ps2 = new PdfString();
								ps2.AddRange(ps);
								for(int l = ps.Count - 1; l >= 0; l--)
								{
									ps2[l]++;
									if (ps2[l] != 0)
									{
										break;
									}
								}
								ps = ps2;
							}
						}
						cnt = br.Read7BitEncodedInt();
						for (int k = 0; k < cnt; k++)
						{
							int ch = br.Read7BitEncodedInt();
							int len = br.Read7BitEncodedInt();
							for (int j = 0; j < len; j++)
							{
								PdfString str = ReadPdfString(br);
								range.CharMapping[(uint)(ch + j)] = new string(PdfUtil.ReadUTF16(str));
							}
						}
					}
					// CID lists for all four ranges, then notdef lists, in the order Compile wrote
					// them.
					for (int i = 0; i < 4; i++)
					{
						var range = cmap.CodeSpaceRanges[i];
						ReadList(br, range.CidMapping);
					}
					for (int i = 0; i < 4; i++)
					{
						var range = cmap.CodeSpaceRanges[i];
						ReadList(br, range.NotDefMapping);
					}
				}

				return cmap;

			}
			finally
			{
				// The DeflateStream was created with leaveOpen true, so disposing it leaves the
				// caller's stream open.
				if (ds != null)
				{
					ds.Dispose();
				}
			}
		}

		/// <summary>
		/// Loads a character encoding map from a stream that contains character encoding map in PostScript format.
		/// </summary>
		/// <param name="stream">A stream with text representation of the CMap.</param>
		/// <param name="compressed">Deflate the data before reading.</param>
		/// <returns>The character encoding map read from the stream.</returns>
		public static CMap Load(Stream stream, bool compressed = false)
		{
			// Same decompression wrapping as LoadBinary, but the text is parsed by Reader straight
			// into the new instance.
			DeflateStream ds = null;
			try
			{
				if (compressed)
				{
					ds = new DeflateStream(stream, CompressionMode.Decompress, true);
					stream = ds;
				}

				CMap cmap = new CMap();
				Reader r = new Reader(cmap, stream);
				r.ReadCMap();
				return cmap;
			}
			finally
			{
				if (ds != null)
				{
					ds.Dispose();
				}
			}
		}

		/// <summary>
		/// Loads a character encoding map from a file that contains character encoding map in PostScript format.
		/// </summary>
		/// <param name="fileName">File name to load from.</param>
		/// <param name="compressed">Deflate the data before reading.</param>
		/// <returns>The character encoding map read from the stream.</returns>
		public static CMap Load(string fileName, bool compressed = false)
		{
			// The file is opened read-only with FileShare.Read and is closed once parsing returns.
			using (var s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return Load(s, compressed);
			}
		}
		#endregion
	}
}
