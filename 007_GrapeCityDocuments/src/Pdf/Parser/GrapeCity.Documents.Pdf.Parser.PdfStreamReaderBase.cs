/*
 * Byte-level PDF tokenizer over a Stream, for readers that implement Read. All helpers share a
 * one-byte lookahead in m_LastChar: the byte not yet handled, or -1 at end of stream. On return it
 * holds the first byte after what was consumed, and Seek reloads it. ReadDict and ReadArray call
 * the abstract Read for each nested item. Dictionary problems are logged to PdfDocument.ParserLog
 * and give null, while broken arrays and strings throw PdfParserException.
 */
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal abstract class PdfStreamReaderBase
	{
		public readonly Stream Stream;
		protected int m_LastChar = 0;
		/// <summary>
		/// Set by ReadDict to the key whose value Read is about to parse.
		/// </summary>
		protected string m_ReadDictKey;

		public PdfStreamReaderBase(Stream stream)
		{
			Stream = stream;
		}

		public abstract object Read();

		public abstract PdfDocument Doc { get; }

		/// <summary>
		/// Discards the current lookahead first, then reads key and value pairs with Read until
		/// "&gt;&gt;", consuming both bytes. Any truncation or malformed entry is logged and gives
		/// null rather than a partial dictionary.
		/// </summary>
		protected virtual PdfDict ReadDict()
		{
			m_LastChar = Stream.ReadByte();

			if (m_LastChar < 0)
			{
				PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
				return null;
			}

			if (SkipWhiteSpaceChars() < 0)
			{
				PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
				return null;
			}

			PdfDict value = new PdfDict();
			for (; ; )
			{
				if (m_LastChar == '>')
				{
					m_LastChar = Stream.ReadByte();
					
					if (m_LastChar == '>') { break; }
					
					PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_InvalidEndOfDictionary));
					return null;
				}

				object keyObj = Read();

				if (m_LastChar < 0)
				{
					PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
					return null;
				}

				if (!(keyObj is string key) || string.IsNullOrEmpty(key))
				{
					PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_DictionaryKeyExpected));
					return null;
				}

				m_ReadDictKey = key;

				object obj = Read();

				if (m_LastChar < 0)
				{
					PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
					return null;
				}

				value[key] = obj;

				if (SkipWhiteSpaceChars() < 0)
				{
					PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
					return null;
				}

			    // Comments between entries are skipped; only a comment that runs to the end of the
			    // stream counts as truncation.
			    if (m_LastChar != '%' || SkipComment() >= 0) continue;
			    
			    PdfDocument.ParserLog?.AddItem(new LogEntryContentStreamWarning(Strings.Parser_EofDictionaryExpected));
			    return null;
			}

			m_LastChar = Stream.ReadByte();
			return value;
		}

		/// <summary>
		/// Throws ArgumentException for text that is not a valid long. Out-of-range values are
		/// logged and then wrapped by the default unchecked cast, e.g. 4294967297 becomes 1.
		/// </summary>
		protected int ParseInt(string s)
		{
			if (!TryParseLong(s, out long val))
			{
				throw new ArgumentException();
			}

			if (val < int.MinValue)
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_ValueTooSmall, val)));

			if (val > int.MaxValue)
				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_ValueTooBig, val)));

			return (int)val;
		}

		protected bool TryParseInt(string s, out int value)
		{
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		protected bool TryParseLong(string s, out long value)
		{
			return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		protected float ParseNumber(string s)
		{
			// Accepts only a leading sign and a decimal point, e.g. "-.5" parses but "1e3" and "
			// 2" do not.
			return float.Parse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
		}

		protected bool TryParseNumber(string s, out float value)
		{
			return float.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
		}

		protected bool IsDelim(int code)
		{
			// Bytes up to 32, and -1 at end of stream, count as delimiters, so token loops stop at
			// the end of input. '%', ')', '{' and '}' are not delimiters.
			return code <= 32 || code == '/' || code == '(' || code == '[' || code == '<' || code == ']' || code == '>';
		}

		protected int SkipWhiteSpaceChars()
		{
			while (m_LastChar >= 0 && m_LastChar <= 32)
			{
				m_LastChar = Stream.ReadByte();
			}
			return m_LastChar;
		}

		protected int SkipToEol()
		{
			while (m_LastChar >= 0 && m_LastChar != '\r' && m_LastChar != '\n')
			{
				m_LastChar = Stream.ReadByte();
			}
			return m_LastChar;
		}

		/// <summary>
		/// Skips consecutive comment lines along with the whitespace after each; a lookahead other
		/// than '%' is left as it is.
		/// </summary>
		protected int SkipComment()
		{
			while (m_LastChar == '%' && m_LastChar > 0)
			{
				SkipToEol();
				SkipWhiteSpaceChars();
			}
			return m_LastChar;
		}

		/// <summary>
		/// Collects bytes from the current lookahead up to the next delimiter, which stays
		/// unconsumed. Each byte becomes one char, and a delimiter lookahead gives an empty string.
		/// </summary>
		protected string ReadIdent()
		{
			m_Cache.Clear();
			while (!IsDelim(m_LastChar))
			{
				m_Cache.Append((char)m_LastChar);
				m_LastChar = Stream.ReadByte();
			}
			return m_Cache.ToString();
		}

		/// <summary>
		/// Discards the lookahead (normally '/'), then collects bytes up to a delimiter, which is
		/// left in m_LastChar. A #xx hex pair becomes one char, e.g. /A#20B gives "A B". A broken
		/// escape keeps its bytes, e.g. #G1 stays "#G1". A whitespace lookahead on entry gives an
		/// empty name.
		/// </summary>
		protected string ReadName()
		{
			m_Cache.Clear();
			while (m_LastChar > 32)
			{
				m_LastChar = Stream.ReadByte();

				if (IsDelim(m_LastChar))
					break;

				if (m_LastChar == '#')
				{
					int hn = m_LastChar = Stream.ReadByte();
					if (!PdfUtil.IsHex(hn))
					{
						m_Cache.Append('#');
						if (hn < 0)
							break;
						m_Cache.Append((char)hn);
					}
					else
					{
						int ln = m_LastChar = Stream.ReadByte();
						if (!PdfUtil.IsHex(ln))
						{
							m_Cache.Append('#');
							m_Cache.Append((char)hn);
							if (ln < 0)
								break;
							m_Cache.Append((char)ln);
						}
						else
							m_Cache.Append((char)PdfUtil.GetHex(hn, ln));
					}
				}
				else
				{
					m_Cache.Append((char)m_LastChar);
				}
			}
			return m_Cache.ToString();
		}

		/// <summary>
		/// Discards the lookahead (the '('), then reads up to the matching ')', which is consumed.
		/// Balanced inner parentheses stay in the text, e.g. (a(b)c) gives a(b)c. End of stream
		/// throws.
		/// </summary>
		protected virtual PdfString ReadString()
		{
			int nesting = 1;
			PdfString str = new PdfString();

			m_LastChar = Stream.ReadByte();

			while (true)
			{

				if (m_LastChar < 0)
				{
					throw new PdfParserException(Strings.Parser_EofStringExpected, Stream.Position);
				}

				if (m_LastChar == '(')
				{
					str.Add('(');
					++nesting;
					m_LastChar = Stream.ReadByte();
					continue;
				}

				if (m_LastChar == ')')
				{
					if (--nesting <= 0)
						break;
					str.Add(')');
					m_LastChar = Stream.ReadByte();
					continue;
				}

				if (m_LastChar == '\\')
				{
					// The escapes n, r, t, b, f, backslash and parentheses map to their
					// characters; an unknown escape drops only the backslash, e.g. \q gives q.
					m_LastChar = Stream.ReadByte();
					if (m_LastChar == 'n')
						str.Add('\n');
					else if (m_LastChar == 'r')
						str.Add('\r');
					else if (m_LastChar == 't')
						str.Add('\t');
					else if (m_LastChar == 'b')
						str.Add('\b');
					else if (m_LastChar == 'f')
						str.Add('\f');
					else if (m_LastChar == '\\')
						str.Add('\\');
					else if (m_LastChar == '(')
						str.Add('(');
					else if (m_LastChar == ')')
						str.Add(')');
					else if (m_LastChar == '\n')
						;
					else if (m_LastChar == '\r')
					{
						// A backslash before a line end joins the lines: CR, LF or CR LF is
						// dropped, and the byte after a lone CR is handled normally.
						m_LastChar = Stream.ReadByte();

						if (m_LastChar != '\n')
							continue;
					}
					else if (m_LastChar >= '0' && m_LastChar <= '7')
					{
						// One to three octal digits give one value, e.g. \101 gives 65. With fewer
						// digits, the byte that stopped the scan stays in the lookahead and is
						// processed next.
						int octal = m_LastChar - '0';
						bool complete = true;
						for (int i = 0; i < 2; i++)
						{
							m_LastChar = Stream.ReadByte();

							if (m_LastChar >= '0' && m_LastChar <= '7')
							{
								octal = (octal << 3) + m_LastChar - '0';
							}
							else
							{
								complete = false;
								break;
							}
						}

						str.Add(octal);
						if (!complete)
							continue;
					}
					else
						continue;
				}
				else
				{
					str.Add(m_LastChar);
				}
				m_LastChar = Stream.ReadByte();
			}

			m_LastChar = Stream.ReadByte();

			return str;
		}

		/// <summary>
		/// Unlike ReadString, this starts on the current lookahead, which must already be past the
		/// opening '&lt;'. Whitespace is skipped, each pair of hex digits becomes one byte, a
		/// dangling last digit still yields a byte, and the closing '&gt;' is consumed. End of
		/// stream or a non-hex byte throws.
		/// </summary>
		protected virtual PdfString ReadHexString()
		{
			PdfString str = new PdfString();
			int firstDigit = -1;
			for (; ; )
			{
				if (m_LastChar < 0)
				{
					throw new PdfParserException(Strings.Parser_EofHexStringExpected, Stream.Position);
				}

				if (m_LastChar > 32)
				{
					if (m_LastChar == '>')
					{
						if (firstDigit >= 0)
							str.Add(PdfUtil.GetHex(firstDigit, 0));
						break;
					}

					if (!PdfUtil.IsHex(m_LastChar))
					{
						throw new PdfParserException(Strings.Parser_InvalidHexString, Stream.Position);
					}

					if (firstDigit == -1)
					{
						firstDigit = m_LastChar;
					}
					else
					{
						str.Add(PdfUtil.GetHex(firstDigit, m_LastChar));
						firstDigit = -1;
					}
				}
				m_LastChar = Stream.ReadByte();
			}
			m_LastChar = Stream.ReadByte();
			return str;
		}

		/// <summary>
		/// Reads from the current lookahead up to a delimiter, which is left unconsumed. A '.'
		/// makes the token a float, and any other non-digit after the first character makes it
		/// invalid. On failure it throws if throwException is set; otherwise it logs a warning and
		/// returns int 0.
		/// </summary>
		protected object ReadNumber(bool throwException)
		{
			m_Cache.Clear();
			m_Cache.Append((char)m_LastChar);

			bool isInt = m_LastChar != '.';
			bool wrongNumber = false;
			for (; ; )
			{
				m_LastChar = Stream.ReadByte();

				if (IsDelim(m_LastChar))
					break;
					
				if (m_LastChar == '.')
				{
					isInt = false;
					m_Cache.Append('.');
				}
				else if (m_LastChar >= '0' && m_LastChar <= '9')
				{
					m_Cache.Append((char)m_LastChar);
				}
				else
				{
					wrongNumber = true;
					m_Cache.Append((char)m_LastChar);
				}
			}
			
			if (wrongNumber)
			{
				if (throwException)
					throw new PdfParserException(string.Format(Strings.Parser_InvalidNumber, m_Cache.ToString()), Position);

				PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
					string.Format(Strings.Parser_InvalidNumber, m_Cache.ToString())));

				return 0;
			}
			
			// An integer too large for int, e.g. 3000000000, is not retried as a float and fails
			// like bad text.
			if (isInt && TryParseInt(m_Cache.ToString(), out int intRes))
			{
				return intRes;
			}

			if (!isInt && TryParseNumber(m_Cache.ToString(), out float floatRes))
			{
				return floatRes;
			}

			if (throwException)
				throw new PdfParserException(string.Format(Strings.Parser_InvalidNumber,m_Cache.ToString()), Position);

			PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidNumber, m_Cache.ToString())));

			return 0;
		}

		/// <summary>
		/// Discards the lookahead (the '['), reads items with Read until ']' follows after
		/// whitespace, and consumes the ']'; end of stream throws. Read must consume input on every
		/// call, or this loop never advances.
		/// </summary>
		protected PdfArray ReadArray()
		{
			m_LastChar = Stream.ReadByte();

			if (m_LastChar < 0)
			{
				throw new PdfParserException(Strings.Parser_EofArrayExpected, Stream.Position);
			}

			if (SkipWhiteSpaceChars() < 0)
			{
				throw new PdfParserException(Strings.Parser_EofArrayExpected, Stream.Position);
			}

			PdfArray arr = new PdfArray();
			while (m_LastChar != ']')
			{
				object o = Read();

				if (SkipWhiteSpaceChars() < 0)
				{
					throw new PdfParserException(Strings.Parser_EofArrayExpected, Stream.Position);
				}

				arr.Add(o);
			}
			m_LastChar = Stream.ReadByte();
			return arr;
		}

		public void Seek(long offset)
		{
			Stream.Seek(offset, SeekOrigin.Begin);
			m_LastChar = Stream.ReadByte();
		}

		public void Seek(long offset, SeekOrigin origin)
		{
			Stream.Seek(offset, origin);
			m_LastChar = Stream.ReadByte();
		}

		public long Position
		{
			get
			{
				return Stream.Position;
			}
		}

		/// <summary>
		/// Scratch buffer shared by ReadIdent, ReadName and ReadNumber; each one clears it, so its
		/// contents are valid only until the next such call.
		/// </summary>
		protected StringBuilder m_Cache = new StringBuilder();
		protected List<byte> m_CacheBytes = new List<byte>(16384);
	}
}
