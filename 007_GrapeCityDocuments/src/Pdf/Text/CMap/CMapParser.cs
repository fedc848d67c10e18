using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	/// <summary>
	/// Parses a text CMap (Adobe technical note 5014): the code space ranges, the character
	/// mappings (bfchar, bfrange), the CID mappings (cidchar, cidrange), the notdef mappings and the
	/// header entries. Each code space range length (1 to 4 bytes) keeps its own mappings.
	/// </summary>
	internal class CMapParser
	{
		/// <summary>
		/// The mappings of codes of one length.
		/// </summary>
		internal class Range
		{
			public readonly List<(uint Low, uint High)> CodeSpace = new List<(uint, uint)>();
			public readonly SortedList<uint, PdfString> CharMapping = new SortedList<uint, PdfString>();
			public readonly SortedList<uint, uint> CidMapping = new SortedList<uint, uint>();
			public readonly SortedList<uint, uint> NotDefMapping = new SortedList<uint, uint>();
		}

		private readonly Stream _stream;
		/// <summary>
		/// -2 means no byte is buffered; it must differ from -1, which ReadByte returns at the end
		/// of the stream.
		/// </summary>
		private int _c = -2;
		private readonly Stack<object> _operands = new Stack<object>();

		public CMapParser(Stream stream)
		{
			_stream = stream;
			for (int i = 0; i < Ranges.Length; i++)
				Ranges[i] = new Range();
		}

		public readonly Range[] Ranges = new Range[4];

		public string CMapName;
		public string BaseCMapName;
		public CMapBase.DictSyntaxType? DictSyntax;
		public int? CMapType;
		public int? WMode;
		public CIDSystemInfo CIDSystemInfo;

		/// <summary>
		/// Looks at most one byte ahead and keeps it until Next consumes it. At the end of the
		/// stream it keeps returning -1.
		/// </summary>
		private int Peek()
		{
			if (_c == -2)
				_c = _stream.ReadByte();
			return _c;
		}

		private int Next()
		{
			int c = Peek();
			_c = -2;
			return c;
		}

		/// <summary>
		/// NUL counts as whitespace, as in PostScript.
		/// </summary>
		private static bool IsWhite(int c) => c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f' || c == 0;

		private static bool IsDelim(int c) => c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';

		/// <summary>
		/// The next token: a PdfString for a string, a name as "/Name", a number as int, an operator
		/// or bracket as its text; null at the end.
		/// </summary>
		private object ReadToken()
		{
			int c;
			while (true)
			{
				c = Next();
				if (c < 0)
					return null;
				// A comment runs to the end of the line and yields no token.
				if (c == '%')
				{
					while (c >= 0 && c != '\r' && c != '\n')
						c = Next();
					continue;
				}
				if (!IsWhite(c))
					break;
			}
			var sb = new StringBuilder();
			switch (c)
			{
				case '<':
					// "<<" opens a dictionary. A single '<' starts a hex string.
					if (Peek() == '<')
					{
						Next();
						return "<<";
					}
					var hex = new PdfString();
					int hi = -1;
					while ((c = Next()) >= 0 && c != '>')
					{
						// Whitespace and any other non-hex characters inside the hex string are
						// skipped.
						int d = HexValue(c);
						if (d < 0)
							continue;
						if (hi < 0)
							hi = d;
						else
						{
							hex.Add((byte)(hi * 16 + d));
							hi = -1;
						}
					}
					// With an odd digit count, the last digit is the high nibble: <123> gives the
					// bytes 0x12 0x30.
					if (hi >= 0)
						hex.Add((byte)(hi * 16));
					return hex;
				case '>':
					if (Peek() == '>')
						Next();
					return ">>";
				case '(':
					var str = new PdfString();
					// An unescaped '(' raises the nesting, so a matching ')' stays part of the
					// string. An escaped paren is added without changing the nesting, and the byte
					// after a backslash is added as it stands.
					int nesting = 0;
					while ((c = Next()) >= 0)
					{
						if (c == '(')
							nesting++;
						else if (c == ')' && nesting-- == 0)
							break;
						else if (c == '\\')
							c = Next();
						str.Add((byte)c);
					}
					return str;
				case '[':
				case ']':
				case '{':
				case '}':
					return ((char)c).ToString();
				case '/':
					sb.Append('/');
					break;
				default:
					sb.Append((char)c);
					break;
			}
			// The token ends before whitespace or a delimiter, and that byte stays buffered for
			// the next call.
			while ((c = Peek()) >= 0 && !IsWhite(c) && !IsDelim(c))
				sb.Append((char)Next());
			var s = sb.ToString();
			// Only integers become int. A token such as "1.5" stays a string, like an operator.
			if (int.TryParse(s, out int n))
				return n;
			return s;
		}

		private static int HexValue(int c)
		{
			if (c >= '0' && c <= '9')
				return c - '0';
			if (c >= 'a' && c <= 'f')
				return c - 'a' + 10;
			if (c >= 'A' && c <= 'F')
				return c - 'A' + 10;
			return -1;
		}

		private static uint ToCode(PdfString s)
		{
			// Big-endian: <01 02> gives 0x0102. Beyond 4 bytes the leading bytes are shifted out.
			uint v = 0;
			foreach (var b in s)
				v = (v << 8) | b;
			return v;
		}

		private Range RangeFor(PdfString code)
		{
			// The byte length is clamped to 1..4, so an empty code goes to Ranges[0] and a 5-byte
			// code to Ranges[3].
			return Ranges[System.Math.Max(1, System.Math.Min(4, code.Count)) - 1];
		}

		/// <summary>
		/// Reads the whole CMap.
		/// </summary>
		public void ParseCMap()
		{
			object token;
			// The last name token seen, which usecmap takes as its operand ("/Base usecmap").
			string lastName = null;
			while ((token = ReadToken()) != null)
			{
				if (token is string op && !op.StartsWith("/"))
				{
					switch (op)
					{
						case "begincodespacerange":
							// ReadPairs stops at the first non-string token and consumes it; here
							// that is endcodespacerange.
							ReadPairs(op, (lo, hi) => RangeFor(lo).CodeSpace.Add((ToCode(lo), ToCode(hi))));
							break;
						case "beginbfchar":
							ReadChars("endbfchar", (code, v) =>
							{
								// The bfchar destination is a string, or a name stored as the
								// UTF-16BE bytes of its text without the slash.
								if (v is PdfString ps)
									RangeFor(code).CharMapping[ToCode(code)] = ps;
								else if (v is string name && name.StartsWith("/"))
									RangeFor(code).CharMapping[ToCode(code)] = new PdfString(System.Text.Encoding.BigEndianUnicode.GetBytes(name.Substring(1)));
							});
							break;
						case "beginbfrange":
							ReadBfRanges();
							break;
						case "begincidchar":
							ReadChars("endcidchar", (code, v) => { if (v is int cid) RangeFor(code).CidMapping[ToCode(code)] = (uint)cid; });
							break;
						case "begincidrange":
							ReadCidRanges("endcidrange", r => r.CidMapping);
							break;
						case "beginnotdefchar":
							ReadChars("endnotdefchar", (code, v) => { if (v is int cid) RangeFor(code).NotDefMapping[ToCode(code)] = (uint)cid; });
							break;
						case "beginnotdefrange":
							ReadCidRanges("endnotdefrange", r => r.NotDefMapping);
							break;
						case "usecmap":
							if (lastName != null)
								BaseCMapName = lastName.Substring(1);
							break;
						case "def":
							_operands.Clear();
							break;
						case "begincmap":
							DictSyntax = CMapBase.DictSyntaxType.Begin;
							break;
					}
					continue;
				}
				if (token is string name && name.StartsWith("/"))
				{
					lastName = name;
					switch (name)
					{
						case "/CMapName":
							// The value token is read at once. A value of the wrong type is
							// consumed and ignored.
							if (ReadToken() is string cn && cn.StartsWith("/"))
								CMapName = cn.Substring(1);
							break;
						case "/CMapType":
							if (ReadToken() is int ct)
								CMapType = ct;
							break;
						case "/WMode":
							if (ReadToken() is int wm)
								WMode = wm;
							break;
						case "/Registry":
							SetSystemInfo(ReadToken(), null, null);
							break;
						case "/Ordering":
							SetSystemInfo(null, ReadToken(), null);
							break;
						case "/Supplement":
							SetSystemInfo(null, null, ReadToken());
							break;
					}
				}
			}
		}

		/// <summary>
		/// Each of the three keys arrives separately, so the fields not given keep their earlier
		/// values. Supplement starts at 0.
		/// </summary>
		private void SetSystemInfo(object registry, object ordering, object supplement)
		{
			var info = CIDSystemInfo;
			string reg = (registry as PdfString)?.AsString() ?? info?.Registry;
			string ord = (ordering as PdfString)?.AsString() ?? info?.Ordering;
			int sup = supplement is int n ? n : info?.Supplement ?? 0;
			CIDSystemInfo = new CIDSystemInfo(reg, ord, sup);
		}

		private void ReadPairs(string begin, System.Action<PdfString, PdfString> add)
		{
			object t;
			while ((t = ReadToken()) is PdfString lo)
			{
				if (ReadToken() is PdfString hi)
					add(lo, hi);
			}
		}

		private void ReadChars(string end, System.Action<PdfString, object> add)
		{
			object t;
			// Stops at the end operator or the end of the stream. A code string consumes the next
			// token as its value, and any other token is skipped.
			while ((t = ReadToken()) != null && !(t is string s && s == end))
			{
				if (t is PdfString code)
					add(code, ReadToken());
			}
		}

		private void ReadCidRanges(string end, System.Func<Range, SortedList<uint, uint>> list)
		{
			object t;
			while ((t = ReadToken()) != null && !(t is string s && s == end))
			{
				// "lo hi cid" numbers the codes from cid on: <20> <22> 100 maps 0x20, 0x21 and
				// 0x22 to 100, 101 and 102. The range follows the length of lo.
				if (t is PdfString lo && ReadToken() is PdfString hi && ReadToken() is int cid)
				{
					var target = list(RangeFor(lo));
					for (uint c = ToCode(lo), h = ToCode(hi); c <= h; c++)
						target[c] = (uint)cid++;
				}
			}
		}

		/// <summary>
		/// bfrange: a start string incremented in its last byte, or an array of strings.
		/// </summary>
		private void ReadBfRanges()
		{
			object t;
			while ((t = ReadToken()) != null && !(t is string s && s == "endbfrange"))
			{
				if (!(t is PdfString lo) || !(ReadToken() is PdfString hi))
					continue;
				var v = ReadToken();
				var map = RangeFor(lo).CharMapping;
				uint first = ToCode(lo), last = ToCode(hi);
				if (v is PdfString start)
				{
					// Each code gets its own copy, so incrementing the next value never changes
					// one already stored.
					var cur = new PdfString((IEnumerable<byte>)start);
					for (uint c = first; c <= last; c++)
					{
						map[c] = cur;
						cur = new PdfString((IEnumerable<byte>)cur);
						// Only the last byte is incremented, and it wraps from 0xFF to 0 without
						// carrying: start <0041> over three codes gives <0041> <0042> <0043>.
						if (cur.Count > 0)
							cur[cur.Count - 1]++;
					}
				}
				else if (v is string open && open == "[")
				{
					uint c = first;
					object item;
					while ((item = ReadToken()) != null && !(item is string close && close == "]"))
					{
						// Array entries past hi are read and dropped.
						if (item is PdfString ps && c <= last)
							map[c++] = ps;
					}
				}
			}
		}
	}
}
