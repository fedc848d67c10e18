using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf.Text.Encodings;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// A CFF font program (Adobe technical note 5176): the glyph charstrings (Type 2), the charset
	/// (glyph names, or CIDs for a CID-keyed font), the built-in encoding, the subroutines and the
	/// font matrix. Charstrings are turned into outline commands on first use.
	/// </summary>
	internal class CffTable : IFontTable
	{
		/// <summary>
		/// The DICT operators read here.
		/// </summary>
		internal enum DictOperator
		{
			Charset,
			Encoding,
			CharStrings,
			Private,
			Subrs,
			FontMatrix,
			ROS,
			FDArray,
			FDSelect,
		}

		/// <summary>
		/// Standard strings 0 to 228 (SIDs below 391 name standard strings; those above 228 are
		/// the expert set and style names, which are not named here).
		/// </summary>
		private static readonly string[] s_StandardStrings = (
			".notdef space exclam quotedbl numbersign dollar percent ampersand quoteright parenleft parenright asterisk plus " +
			"comma hyphen period slash zero one two three four five six seven eight nine colon semicolon less equal greater " +
			"question at A B C D E F G H I J K L M N O P Q R S T U V W X Y Z bracketleft backslash bracketright asciicircum " +
			"underscore quoteleft a b c d e f g h i j k l m n o p q r s t u v w x y z braceleft bar braceright asciitilde " +
			"exclamdown cent sterling fraction yen florin section currency quotesingle quotedblleft guillemotleft " +
			"guilsinglleft guilsinglright fi fl endash dagger daggerdbl periodcentered paragraph bullet quotesinglbase " +
			"quotedblbase quotedblright guillemotright ellipsis perthousand questiondown grave acute circumflex tilde macron " +
			"breve dotaccent dieresis ring cedilla hungarumlaut ogonek caron emdash AE ordfeminine Lslash Oslash OE " +
			"ordmasculine ae dotlessi lslash oslash oe germandbls onesuperior logicalnot mu trademark Eth onehalf plusminus " +
			"Thorn onequarter divide brokenbar degree thorn threequarters twosuperior registered minus eth multiply " +
			"threesuperior copyright Aacute Acircumflex Adieresis Agrave Aring Atilde Ccedilla Eacute Ecircumflex Edieresis " +
			"Egrave Iacute Icircumflex Idieresis Igrave Ntilde Oacute Ocircumflex Odieresis Ograve Otilde Scaron Uacute " +
			"Ucircumflex Udieresis Ugrave Yacute Ydieresis Zcaron aacute acircumflex adieresis agrave aring atilde ccedilla " +
			"eacute ecircumflex edieresis egrave iacute icircumflex idieresis igrave ntilde oacute ocircumflex odieresis " +
			"ograve otilde scaron uacute ucircumflex udieresis ugrave yacute ydieresis zcaron").Split(' ');

		private readonly List<byte[]> _strings;
		private readonly CharString[] _charStrings;
		private readonly CharString[] _globalSubrs;
		private readonly CharString[][] _localSubrs;
		private readonly byte[] _fdSelect;
		private readonly Dictionary<string, ushort> _nameToGid = new Dictionary<string, ushort>();
		private readonly Dictionary<uint, ushort> _cidToGid = new Dictionary<uint, ushort>();
		private readonly ushort[] _codeToGid = new ushort[256];

		internal unsafe CffTable(byte* p)
		{
			// Byte 2 of the header is its size, and the Name INDEX starts right after it.
			int hdrSize = p[2];
			byte* q = p + hdrSize;
			// These four INDEXes lie back to back, and each ReadIndex moves q past the one it
			// read, so the order is fixed.
			ReadIndex(ref q);                       // Name INDEX
			var topDicts = ReadIndex(ref q);
			_strings = ReadIndex(ref q);
			_globalSubrs = ToCharStrings(ReadIndex(ref q));
			// Only the first Top DICT is used. An empty INDEX gives an empty DICT, which fails the
			// CharStrings check below.
			var top = ReadDict(topDicts.Count > 0 ? topDicts[0] : Array.Empty<byte>());

			IsCIDFont = top.ContainsKey(DictOperator.ROS);
			// A zero scale is ignored and keeps 0.001, i.e. 1000 units per em.
			if (top.TryGetValue(DictOperator.FontMatrix, out var fm) && fm.Length >= 1 && fm[0] != 0)
				CharSpaceToEm = (float)fm[0];

			if (!top.TryGetValue(DictOperator.CharStrings, out var cs))
				throw new InvalidOperationException("The CFF font has no CharStrings.");
			// DICT offsets count from the start of the CFF data, p.
			byte* pcs = p + (int)cs[0];
			_charStrings = ToCharStrings(ReadIndex(ref pcs));
			int numGlyphs = _charStrings.Length;

			if (IsCIDFont)
			{
				var fds = new List<CharString[]>();
				// Each FDArray entry is a Font DICT with its own Private DICT, so the local
				// subroutines are kept per FD. An FD without them gets null.
				if (top.TryGetValue(DictOperator.FDArray, out var fda))
				{
					byte* pfd = p + (int)fda[0];
					foreach (var fd in ReadIndex(ref pfd))
						fds.Add(ReadPrivateSubrs(p, ReadDict(fd)));
				}
				_localSubrs = fds.ToArray();
				// Without FDSelect every glyph uses FD 0 (see State).
				if (top.TryGetValue(DictOperator.FDSelect, out var fdsel))
					_fdSelect = ReadFDSelect(p + (int)fdsel[0], numGlyphs);
			}
			else
			{
				_localSubrs = new[] { ReadPrivateSubrs(p, top) };
			}

			// A missing or predefined charset is read as SID = GID.
			var sids = ReadCharset(p, top.TryGetValue(DictOperator.Charset, out var chs) ? (int)chs[0] : 0, numGlyphs);
			for (int gid = 0; gid < numGlyphs; gid++)
			{
				if (IsCIDFont)
					_cidToGid[(uint)sids[gid]] = (ushort)gid;
				else
				{
					var name = GetString(sids[gid]);
					if (name != null && !_nameToGid.ContainsKey(name))
						_nameToGid[name] = (ushort)gid;
				}
			}
			if (!IsCIDFont)
				ReadEncoding(p, top.TryGetValue(DictOperator.Encoding, out var enc) ? (int)enc[0] : 0, sids);
		}

		/// <summary>
		/// The whole font program, when the caller keeps it.
		/// </summary>
		public byte[] FontData { get; set; }

		public bool IsCIDFont { get; }

		/// <summary>
		/// The scale from charstring units to the em (the font matrix's first value).
		/// </summary>
		public float CharSpaceToEm { get; } = 0.001f;

		public CharString[] CharStrings => _charStrings;

		public bool TryGetGID(string glyphName, out ushort gid)
		{
			return _nameToGid.TryGetValue(glyphName ?? string.Empty, out gid);
		}

		public bool TryGetGID(uint cid, out ushort gid)
		{
			return _cidToGid.TryGetValue(cid, out gid);
		}

		/// <summary>
		/// The glyph of a code through the font's built-in encoding, 0 (.notdef) when unmapped.
		/// </summary>
		public ushort GetGid(byte code)
		{
			// The array starts as zeros, so an unmapped code gives 0.
			return _codeToGid[code];
		}

		/// <summary>
		/// Writes the font program unchanged.
		/// </summary>
		internal void Serialize(FontWriter fw, List<TableRec> tables, ICollection<ushort> glyphIDs)
		{
			if (FontData == null)
				return;
			var rec = new TableRec { Tag = TableTag.CFF, Offset = fw.NextPosition };
			fw.WriteDATA(FontData);
			// The length is taken before padding, so the recorded table length leaves out the pad
			// bytes.
			rec.Length = fw.NextPosition - rec.Offset;
			tables.Add(rec);
			fw.PadToFourBytePosition();
		}

		#region reading

		private string GetString(int sid)
		{
			// SIDs 0..228 are listed. 229..390 give null, and 391 is the first String INDEX entry.
			if (sid < s_StandardStrings.Length)
				return s_StandardStrings[sid];
			int i = sid - 391;
			return i >= 0 && i < _strings.Count ? System.Text.Encoding.ASCII.GetString(_strings[i]) : null;
		}

		private static unsafe List<byte[]> ReadIndex(ref byte* p)
		{
			var res = new List<byte[]>();
			// Layout: count (2 bytes), offSize (1 byte), count+1 offsets, data. An empty INDEX is
			// the 2 count bytes only.
			int count = BE.ReadUSHORT_Int(p);
			if (count == 0)
			{
				p += 2;
				return res;
			}
			int offSize = p[2];
			byte* offsets = p + 3;
			// Offsets are 1-based from the byte before the data. With count 2 and offSize 1, the
			// offsets lie at p+3..p+5 and data is p+5, so offset 1 is p+6.
			byte* data = offsets + (count + 1) * offSize - 1;
			for (int i = 0; i < count; i++)
			{
				int start = ReadOffset(offsets + i * offSize, offSize);
				int end = ReadOffset(offsets + (i + 1) * offSize, offSize);
				// An offset smaller than the one before gives an empty item.
				res.Add(U.ReadBytes(data + start, Math.Max(0, end - start)));
			}
			// The last offset marks the end of the data, where the next structure begins.
			p = data + ReadOffset(offsets + count * offSize, offSize);
			return res;
		}

		private static unsafe int ReadOffset(byte* p, int size)
		{
			int v = 0;
			for (int i = 0; i < size; i++)
				v = (v << 8) | p[i];
			return v;
		}

		private static CharString[] ToCharStrings(List<byte[]> items)
		{
			var res = new CharString[items.Count];
			for (int i = 0; i < res.Length; i++)
				res[i] = new CharString(items[i], i);
			return res;
		}

		/// <summary>
		/// Reads the operators of a DICT that are used here, with their operands.
		/// </summary>
		private static Dictionary<DictOperator, double[]> ReadDict(byte[] d)
		{
			var res = new Dictionary<DictOperator, double[]>();
			var operands = new List<double>();
			int i = 0;
			while (i < d.Length)
			{
				// Bytes 0..21 are operators, and 12 escapes to 1200 + the next byte (12 7 is 1207,
				// FontMatrix). Operands gather until an operator; one not read here drops them.
				int b = d[i];
				if (b <= 21)
				{
					int op = b;
					i++;
					if (b == 12 && i < d.Length)
						op = 1200 + d[i++];
					DictOperator? key = op switch
					{
						15 => DictOperator.Charset,
						16 => DictOperator.Encoding,
						17 => DictOperator.CharStrings,
						18 => DictOperator.Private,
						19 => DictOperator.Subrs,
						1207 => DictOperator.FontMatrix,
						1230 => DictOperator.ROS,
						1236 => DictOperator.FDArray,
						1237 => DictOperator.FDSelect,
						_ => null,
					};
					if (key.HasValue)
						res[key.Value] = operands.ToArray();
					operands.Clear();
				}
				else if (b == 28)
				{
					// 28 is a signed 16-bit integer and 29 a signed 32-bit one.
					operands.Add((short)((d[i + 1] << 8) | d[i + 2]));
					i += 3;
				}
				else if (b == 29)
				{
					operands.Add((d[i + 1] << 24) | (d[i + 2] << 16) | (d[i + 3] << 8) | d[i + 4]);
					i += 5;
				}
				else if (b == 30)
				{
					// A real is packed in nibbles up to 0xF. 1E E2 A2 5F reads "-2.25". Nibble 0xD
					// adds nothing, and a text that fails to parse adds 0.
					i++;
					var sb = new StringBuilder();
					bool end = false;
					while (!end && i < d.Length)
					{
						int v = d[i++];
						foreach (int nibble in new[] { v >> 4, v & 0xF })
						{
							if (nibble <= 9) sb.Append((char)('0' + nibble));
							else if (nibble == 0xA) sb.Append('.');
							else if (nibble == 0xB) sb.Append('E');
							else if (nibble == 0xC) sb.Append("E-");
							else if (nibble == 0xE) sb.Append('-');
							else if (nibble == 0xF) { end = true; break; }
						}
					}
					double.TryParse(sb.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var real);
					operands.Add(real);
				}
				else if (b >= 32 && b <= 246)
				{
					// One byte, -107..107; 139 gives 0.
					operands.Add(b - 139);
					i++;
				}
				else if (b >= 247 && b <= 250)
				{
					// Two bytes, 108..1131: 247 0 gives 108, 250 255 gives 1131.
					operands.Add((b - 247) * 256 + d[i + 1] + 108);
					i += 2;
				}
				else if (b >= 251 && b <= 254)
				{
					// Two bytes, -108..-1131.
					operands.Add(-(b - 251) * 256 - d[i + 1] - 108);
					i += 2;
				}
				else
					i++;
			}
			return res;
		}

		/// <summary>
		/// The local subroutines of the Private DICT a DICT points to.
		/// </summary>
		private static unsafe CharString[] ReadPrivateSubrs(byte* p, Dictionary<DictOperator, double[]> dict)
		{
			if (!dict.TryGetValue(DictOperator.Private, out var priv) || priv.Length < 2)
				return null;
			// Private holds the size, then the offset from the start of the CFF data. The Subrs
			// offset below counts from the Private DICT.
			int size = (int)priv[0], offset = (int)priv[1];
			var pd = ReadDict(U.ReadBytes(p + offset, size));
			if (!pd.TryGetValue(DictOperator.Subrs, out var subrs))
				return null;
			byte* ps = p + offset + (int)subrs[0];
			return ToCharStrings(ReadIndex(ref ps));
		}

		private static unsafe byte[] ReadFDSelect(byte* p, int numGlyphs)
		{
			var res = new byte[numGlyphs];
			// Format 0 stores one FD byte per glyph. Format 3 stores ranges (first GID, FD), each
			// ending at the next range's first GID or the sentinel. Any other format leaves every
			// glyph at FD 0.
			if (p[0] == 0)
			{
				for (int i = 0; i < numGlyphs; i++)
					res[i] = p[1 + i];
			}
			else if (p[0] == 3)
			{
				int nRanges = BE.ReadUSHORT_Int(p + 1);
				for (int r = 0; r < nRanges; r++)
				{
					int first = BE.ReadUSHORT_Int(p + 3 + r * 3);
					byte fd = p[5 + r * 3];
					int next = BE.ReadUSHORT_Int(p + 6 + r * 3);
					for (int g = first; g < next && g < numGlyphs; g++)
						res[g] = fd;
				}
			}
			return res;
		}

		/// <summary>
		/// The SID (or CID) of each glyph; offsets 0 to 2 are the predefined charsets, of which
		/// ISOAdobe (SID = GID) is the one supported.
		/// </summary>
		private static unsafe int[] ReadCharset(byte* p, int offset, int numGlyphs)
		{
			var res = new int[numGlyphs];
			// Offsets 0..2 name the predefined charsets.
			if (offset <= 2)
			{
				for (int i = 0; i < numGlyphs; i++)
					res[i] = i;
				return res;
			}
			byte* q = p + offset;
			int format = *q++;
			// GID 0 is .notdef and has no charset entry, so it keeps 0 and reading starts at GID
			// 1.
			int gid = 1;
			while (gid < numGlyphs)
			{
				if (format == 0)
				{
					res[gid++] = BE.ReadUSHORT_Int(q);
					q += 2;
				}
				else
				{
					int first = BE.ReadUSHORT_Int(q);
					// nLeft is one byte in format 1 and two in format 2, and the range covers
					// nLeft+1 glyphs: first 100 with nLeft 2 gives SIDs 100, 101, 102.
					int nLeft = format == 1 ? q[2] : BE.ReadUSHORT_Int(q + 2);
					q += format == 1 ? 3 : 4;
					for (int k = 0; k <= nLeft && gid < numGlyphs; k++)
						res[gid++] = first + k;
				}
			}
			return res;
		}

		/// <summary>
		/// The built-in encoding: offset 0 is StandardEncoding (through the glyph names), 1 is the
		/// expert encoding (not supported), else a custom encoding of codes to GIDs.
		/// </summary>
		private unsafe void ReadEncoding(byte* p, int offset, int[] sids)
		{
			if (offset == 0)
			{
				var names = AdobeStandardEncoding.Instance.CodeToGlyphName;
				for (int code = 0; code < 256; code++)
				{
					if (_nameToGid.TryGetValue(names[code], out var gid))
						_codeToGid[code] = gid;
				}
				return;
			}
			if (offset == 1)
				return;
			byte* q = p + offset;
			// The high bit of the format byte flags the supplements.
			int format = *q & 0x7F;
			bool supplements = (*q & 0x80) != 0;
			q++;
			if (format == 0)
			{
				// Format 0: a code count, then one code per glyph from GID 1 on.
				int n = *q++;
				for (int i = 1; i <= n; i++)
					_codeToGid[*q++] = (ushort)i;
			}
			else
			{
				// Format 1: ranges of a first code and nLeft, with GIDs continuing across ranges.
				// (65, 2) then (97, 0) maps 65..67 to GIDs 1..3 and 97 to GID 4.
				int nRanges = *q++;
				int gid = 1;
				for (int r = 0; r < nRanges; r++)
				{
					int first = *q++;
					int nLeft = *q++;
					for (int k = 0; k <= nLeft && first + k < 256; k++)
						_codeToGid[first + k] = (ushort)gid++;
				}
			}
			if (supplements)
			{
				// Supplements follow the format data: a code byte and a 2-byte SID each, mapping
				// the code to the glyph of that name.
				int nSups = *q++;
				for (int i = 0; i < nSups; i++, q += 3)
				{
					var name = GetString(BE.ReadUSHORT_Int(q + 1));
					if (name != null && _nameToGid.TryGetValue(name, out var gid))
						_codeToGid[q[0]] = gid;
				}
			}
		}

		#endregion

		/// <summary>
		/// A Type 2 charstring and the outline commands it makes.
		/// </summary>
		internal class CharString
		{
			private const int c_MaxSubrNesting = 10;
			private readonly byte[] _bytes;
			private readonly int _gid;
			private CffCommand[] _commands;

			internal enum CSOperator
			{
				hstem, vstem, vmoveto, rlineto, hlineto, vlineto, rrcurveto, callsubr, endchar,
				hstemhm, hintmask, cntrmask, rmoveto, hmoveto, vstemhm, rcurveline, rlinecurve,
				vvcurveto, hhcurveto, callgsubr, vhcurveto, hvcurveto, hflex, flex, hflex1, flex1,
			}

			internal CharString(byte[] bytes, int gid)
			{
				_bytes = bytes;
				_gid = gid;
			}

			public byte[] Bytes => _bytes;

			/// <summary>
			/// The highest Y of the outline, after GetCommands.
			/// </summary>
			public float YMax { get; private set; }

			internal CffCommand[] GetCommands(CffTable cff)
			{
				// Built once per charstring under a lock on the table. _commands is set only after
				// the array and YMax are ready.
				if (_commands == null)
				{
					// Monitor locks are reentrant, so the GetCommands calls of AppendAccented on
					// this thread do not block.
					lock (cff)
					{
						if (_commands == null)
						{
							var state = new State(cff, _gid);
							Run(state, _bytes);
							var commands = state.Commands.ToArray();
							YMax = commands.Length > 0 ? commands.Max(c => c.Y) : 0;
							_commands = commands;
						}
					}
				}
				return _commands;
			}

			private class State
			{
				public readonly CffTable Cff;
				public readonly List<CffCommand> Commands = new List<CffCommand>();
				public readonly List<float> Stack = new List<float>();
				public readonly CharString[] LocalSubrs;
				public float X, Y;
				public int Hints;
				public int Depth;
				public bool WidthDone;
				public bool Ended;

				public State(CffTable cff, int gid)
				{
					Cff = cff;
					// A glyph past FDSelect, or in a font without it, uses FD 0.
					int fd = cff._fdSelect != null && gid < cff._fdSelect.Length ? cff._fdSelect[gid] : 0;
					LocalSubrs = cff._localSubrs != null && fd < cff._localSubrs.Length ? cff._localSubrs[fd] : null;
				}

				/// <summary>
				/// The first stack-clearing operator may carry the glyph width first: it is dropped
				/// when the operand count is off by one from what the operator takes.
				/// </summary>
				public void TakeWidth(bool odd)
				{
					// Only the first stack-clearing operator may drop the width.
					if (!WidthDone && odd && Stack.Count > 0)
						Stack.RemoveAt(0);
					WidthDone = true;
				}

				public void MoveTo() => Commands.Add(new CffMoveTo(X, Y));

				public void LineTo() => Commands.Add(new CffLineTo(X, Y));

				public void CurveTo(float dx1, float dy1, float dx2, float dy2, float dx3, float dy3)
				{
					float x1 = X + dx1, y1 = Y + dy1;
					float x2 = x1 + dx2, y2 = y1 + dy2;
					X = x2 + dx3;
					Y = y2 + dy3;
					Commands.Add(new CffCurveTo(x1, y1, x2, y2, X, Y));
				}
			}

			/// <summary>
			/// Subroutine numbers are stored biased. With 200 subrs the bias is 107, so the operand
			/// -107 calls subr 0.
			/// </summary>
			private static int Bias(int count) => count < 1240 ? 107 : count < 33900 ? 1131 : 32768;

			private static void Run(State st, byte[] code)
			{
				// Limits nesting of subroutine calls, endchar accents included.
				if (st.Depth > c_MaxSubrNesting)
					Err.CffSubrNestingOverflow(c_MaxSubrNesting);
				var s = st.Stack;
				int i = 0;
				while (i < code.Length && !st.Ended)
				{
					int b = code[i];
					if (b == 28)
					{
						// 255 is a 16.16 fixed value: 0x00018000 gives 1.5.
						s.Add((short)((code[i + 1] << 8) | code[i + 2]));
						i += 3;
						continue;
					}
					if (b >= 32)
					{
						if (b <= 246) { s.Add(b - 139); i++; }
						else if (b <= 250) { s.Add((b - 247) * 256 + code[i + 1] + 108); i += 2; }
						else if (b <= 254) { s.Add(-(b - 251) * 256 - code[i + 1] - 108); i += 2; }
						else { s.Add(((code[i + 1] << 24) | (code[i + 2] << 16) | (code[i + 3] << 8) | code[i + 4]) / 65536f); i += 5; }
						continue;
					}
					i++;
					int k = 0;
					switch (b)
					{
						case 1: case 3: case 18: case 23: // hstem vstem hstemhm vstemhm
							// Stems take pairs, so an odd count means a leading width. Hints
							// counts the pairs to size the hint mask.
							st.TakeWidth((s.Count & 1) != 0);
							st.Hints += s.Count / 2;
							s.Clear();
							break;
						case 19: case 20: // hintmask cntrmask
							st.TakeWidth((s.Count & 1) != 0);
							st.Hints += s.Count / 2;
							s.Clear();
							// Operands before hintmask are implicit vstems. The mask has one bit
							// per hint, rounded up to whole bytes: 9 hints take 2 bytes.
							i += (st.Hints + 7) / 8;
							break;
						case 21: // rmoveto
							// rmoveto takes 2 operands and the h/v forms 1, so one more means a
							// width.
							st.TakeWidth(s.Count > 2);
							st.X += s[s.Count - 2];
							st.Y += s[s.Count - 1];
							st.MoveTo();
							s.Clear();
							break;
						case 22: // hmoveto
							st.TakeWidth(s.Count > 1);
							st.X += s[s.Count - 1];
							st.MoveTo();
							s.Clear();
							break;
						case 4: // vmoveto
							st.TakeWidth(s.Count > 1);
							st.Y += s[s.Count - 1];
							st.MoveTo();
							s.Clear();
							break;
						case 5: // rlineto
							for (; k + 1 < s.Count; k += 2)
							{
								st.X += s[k];
								st.Y += s[k + 1];
								st.LineTo();
							}
							s.Clear();
							break;
						case 6: case 7: // hlineto vlineto
							{
								// hlineto starts horizontal and vlineto vertical, then they
								// alternate.
								bool horizontal = b == 6;
								for (; k < s.Count; k++, horizontal = !horizontal)
								{
									if (horizontal) st.X += s[k]; else st.Y += s[k];
									st.LineTo();
								}
								s.Clear();
							}
							break;
						case 8: // rrcurveto
							for (; k + 5 < s.Count; k += 6)
								st.CurveTo(s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
							s.Clear();
							break;
						case 24: // rcurveline
							// Curves are drawn while at least 8 operands remain; the last 2 are
							// the line.
							for (; k + 7 < s.Count; k += 6)
								st.CurveTo(s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
							if (k + 1 < s.Count)
							{
								st.X += s[k];
								st.Y += s[k + 1];
								st.LineTo();
							}
							s.Clear();
							break;
						case 25: // rlinecurve
							// Lines are drawn while at least 8 operands remain; the last 6 are the
							// curve.
							for (; k + 7 < s.Count; k += 2)
							{
								st.X += s[k];
								st.Y += s[k + 1];
								st.LineTo();
							}
							if (k + 5 < s.Count)
								st.CurveTo(s[k], s[k + 1], s[k + 2], s[k + 3], s[k + 4], s[k + 5]);
							s.Clear();
							break;
						case 26: // vvcurveto
							{
								float dx1 = 0;
								// An odd count puts the first curve's dx1 first; later curves
								// start at 0.
								if ((s.Count & 1) != 0)
									dx1 = s[k++];
								for (; k + 3 < s.Count; k += 4, dx1 = 0)
									st.CurveTo(dx1, s[k], s[k + 1], s[k + 2], 0, s[k + 3]);
								s.Clear();
							}
							break;
						case 27: // hhcurveto
							{
								float dy1 = 0;
								if ((s.Count & 1) != 0)
									dy1 = s[k++];
								for (; k + 3 < s.Count; k += 4, dy1 = 0)
									st.CurveTo(s[k], dy1, s[k + 1], s[k + 2], s[k + 3], 0);
								s.Clear();
							}
							break;
						case 30: case 31: // vhcurveto hvcurveto
							{
								bool horizontal = b == 31;
								for (; k + 3 < s.Count; k += 4, horizontal = !horizontal)
								{
									// A fifth operand left on the last curve gives the end
									// coordinate that is otherwise 0.
									float last = s.Count - k == 5 ? s[k + 4] : 0;
									if (horizontal)
										st.CurveTo(s[k], 0, s[k + 1], s[k + 2], last, s[k + 3]);
									else
										st.CurveTo(0, s[k], s[k + 1], s[k + 2], s[k + 3], last);
								}
								s.Clear();
							}
							break;
						case 10: case 29: // callsubr callgsubr
							{
								var subrs = b == 10 ? st.LocalSubrs : st.Cff._globalSubrs;
								if (subrs == null || s.Count == 0)
									Err.CallToMissingSubr();
								// The called routine shares this stack and State, so it can use
								// operands pushed here.
								int n = (int)s[s.Count - 1] + Bias(subrs.Length);
								s.RemoveAt(s.Count - 1);
								if (n < 0 || n >= subrs.Length)
									Err.OutOfBoundsSubr();
								st.Depth++;
								Run(st, subrs[n]._bytes);
								st.Depth--;
							}
							break;
						case 11: // return
							// return ends only this call; the caller continues after its callsubr.
							return;
						case 14: // endchar
							// endchar takes 0 or 4 operands, so 1 or 5 means a width.
							st.TakeWidth(s.Count == 1 || s.Count == 5);
							if (s.Count >= 4)
								AppendAccented(st);
							// Ended also stops every enclosing Run, since endchar may sit inside a
							// subroutine.
							st.Ended = true;
							s.Clear();
							break;
						case 12:
							RunEscape(st, code[i++]);
							break;
						default:
							// Other operators draw nothing and drop their operands.
							s.Clear();
							break;
					}
				}
			}

			private static void RunEscape(State st, int op)
			{
				var s = st.Stack;
				float x0 = st.X, y0 = st.Y;
				switch (op)
				{
					case 35: // flex
						// flex has a 13th operand (fd), which is ignored.
						if (s.Count >= 12)
						{
							st.CurveTo(s[0], s[1], s[2], s[3], s[4], s[5]);
							st.CurveTo(s[6], s[7], s[8], s[9], s[10], s[11]);
						}
						break;
					case 34: // hflex
						if (s.Count >= 7)
						{
							st.CurveTo(s[0], 0, s[1], s[2], s[3], 0);
							// -s[2] cancels the first curve's dy2, so the path ends at the
							// starting y.
							st.CurveTo(s[4], 0, s[5], -s[2], s[6], 0);
						}
						break;
					case 36: // hflex1
						if (s.Count >= 9)
						{
							st.CurveTo(s[0], s[1], s[2], s[3], s[4], 0);
							// The last dy brings the path back to the y at which hflex1 started.
							st.CurveTo(s[5], 0, s[6], s[7], s[8], y0 - (st.Y + s[7]));
						}
						break;
					case 37: // flex1
						if (s.Count >= 11)
						{
							float dx = s[0] + s[2] + s[4] + s[6] + s[8];
							float dy = s[1] + s[3] + s[5] + s[7] + s[9];
							st.CurveTo(s[0], s[1], s[2], s[3], s[4], s[5]);
							// Of the total dx and dy over the five points, the larger axis takes
							// d6, and the other returns to the start.
							bool horizontal = Math.Abs(dx) > Math.Abs(dy);
							float lx = horizontal ? s[10] : x0 - (st.X + s[6] + s[8]);
							float ly = horizontal ? y0 - (st.Y + s[7] + s[9]) : s[10];
							st.CurveTo(s[6], s[7], s[8], s[9], lx, ly);
						}
						break;
				}
				s.Clear();
			}

			/// <summary>
			/// endchar with four operands (adx ady bchar achar): the base and accent glyphs of the
			/// StandardEncoding codes, the accent moved by (adx, ady).
			/// </summary>
			private static void AppendAccented(State st)
			{
				var s = st.Stack;
				int n = s.Count;
				float adx = s[n - 4], ady = s[n - 3];
				var names = AdobeStandardEncoding.Instance.CodeToGlyphName;
				// The codes map through StandardEncoding names to this font's glyphs. & 0xFF keeps
				// the index in 0..255.
				if (st.Cff.TryGetGID(names[(int)s[n - 2] & 0xFF], out var baseGid))
					st.Commands.AddRange(st.Cff._charStrings[baseGid].GetCommands(st.Cff));
				if (st.Cff.TryGetGID(names[(int)s[n - 1] & 0xFF], out var accentGid))
				{
					foreach (var c in st.Cff._charStrings[accentGid].GetCommands(st.Cff))
					{
						if (c is CffCurveTo ct)
							st.Commands.Add(new CffCurveTo(ct.X1 + adx, ct.Y1 + ady, ct.X2 + adx, ct.Y2 + ady, c.X + adx, c.Y + ady));
						else if (c is CffLineTo)
							st.Commands.Add(new CffLineTo(c.X + adx, c.Y + ady));
						else
							st.Commands.Add(new CffMoveTo(c.X + adx, c.Y + ady));
					}
				}
			}
		}
	}
}
