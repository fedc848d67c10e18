/*
 * Adds indirect-object parsing on top of the token reader. Read returns one value, where a run of
 * digits may become an "n g R" reference. ReadPdfObject reads a whole "n g obj" object and wraps
 * the value in the matching PdfObject type. ReadIdentEx returns the next bare token after skipping
 * a leading comment. Stream objects are created with the stream position where their data begins.
 */
using System.IO;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using log = GrapeCity.Documents.Pdf.Log;

namespace GrapeCity.Documents.Pdf.Parser
{
	/// <summary>
	/// Provides PdfDocument reading capability on top of PdfStreamReaderBase.
	/// </summary>
	internal abstract class PdfDocStreamReaderBase : PdfStreamReaderBase
	{
		protected bool m_DecryptStrings;
		/// <summary>
		/// Id from the header of the object ReadPdfObject is currently reading.
		/// </summary>
		protected PdfObjID _readObjID;

		public PdfDocStreamReaderBase(Stream stream)
			: base(stream)
		{
		}

		/// <summary>
		/// Collects digits and dots; any dot makes the token a float. An integer followed by a
		/// second integer and R becomes a PdfRef, so "12 0 R" gives object 12, generation 0.
		/// Without the R, the reader seeks back to the second integer, so "12 0" yields 12 now and
		/// 0 on the next read.
		/// </summary>
		private object ReadNumberOrRef()
		{
			m_Cache.Clear();
			bool isInt = true;
			m_Cache.Append((char)m_LastChar);
			if (m_LastChar == '.')
			{
				isInt = false;
			}

			while (true)
			{
				m_LastChar = Stream.ReadByte();
				if (m_LastChar == '.')
				{
					m_Cache.Append('.');
					isInt = false;
				}
				else if (m_LastChar >= '0' && m_LastChar <= '9')
				{
					m_Cache.Append((char)m_LastChar);
				}
				else
					break;
			}

			if (!isInt)
			{
				return this.ParseNumber(m_Cache.ToString());
			}


			int firstValue = this.ParseInt(m_Cache.ToString());
			SkipWhiteSpaceChars();
			if (m_LastChar >= 0 && m_LastChar >= '0' && m_LastChar <= '9')
			{
				long pos = Stream.Position - 1; // we already read the next ident's first char
				m_Cache.Clear();
				while (m_LastChar >= '0' && m_LastChar <= '9')
				{
					m_Cache.Append((char)m_LastChar);
					m_LastChar = Stream.ReadByte();
				}

				SkipWhiteSpaceChars();
				if (m_LastChar == 'R')
				{
					var value = new PdfRef(new PdfObjID(firstValue, this.ParseInt(m_Cache.ToString())), this.Doc);
					// Reads the byte after R so that m_LastChar again holds the next unread
					// character, as after other values.
					m_LastChar = Stream.ReadByte();
					return value;
				}
				else
				{
					Seek(pos);
				}
			}
			return firstValue;
		}

		/// <summary>
		/// Wraps scalars, names, references and arrays. It returns null for anything else, which
		/// ReadPdfObject then treats as a dictionary.
		/// </summary>
		protected PdfObject ValueToPdfObject(object value, PdfObjID objID)
		{
			if (value is int)
				return new PdfIntObject(objID, (int)value);
			if (value is float)
				return new PdfFloatObject(objID, (float)value);
			if (value is bool)
				return new PdfBoolObject(objID, (bool)value);
			if (value is PdfNull)
				return new PdfNullObject(objID);
			var v = value as PdfString;
			if (v != null)
			{
				return new PdfStringObject(objID, v);
			}
			var name = value as string;
			if (name != null)
			{
				return new PdfNameObject(objID, name);
			}
			var refValue = value as PdfRef;
			if (refValue != null)
			{
				return new PdfRefObject(objID, refValue);
			}
			var arr = value as PdfArray;
			if (arr != null)
			{
				return new PdfArrayObject(objID, arr);
			}
			return null;
		}

		protected bool ReadObjectHeader(out PdfObjID objID)
		{
			objID = new PdfObjID();
			var str = this.ReadIdentEx();
			if (!this.TryParseInt(str, out objID.ObjID))
			{
				return false;
			}
			str = this.ReadIdentEx();
			if (!this.TryParseInt(str, out objID.Gen))
			{
				return false;
			}
			str = this.ReadIdentEx();
			if (str != "obj")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns null when no valid "n g obj" header follows; FdfParser.Parse uses this to stop
		/// collecting objects.
		/// </summary>
		protected PdfObject ReadPdfObject()
		{
			if (!this.ReadObjectHeader(out _readObjID))
			{
				return null;
			}

			var value = this.Read();
			if (value == null)
			{
				return null;
			}

			// simple types
			var obj = ValueToPdfObject(value, _readObjID);
			if (obj != null)
				return obj;

			// Values that ValueToPdfObject does not wrap are expected to be dictionaries; the cast
			// fails for any other type.
			var dict = (PdfDict)value;

			// dict or stream object
			var v = this.ReadIdentEx();
			// Without the "stream" keyword this is a plain dictionary object, and the token just
			// read (normally endobj) is consumed.
			if (v != "stream")
			{
				return new PdfDictObject(_readObjID, dict);
			}

            // After "stream", spaces are skipped and a line ending is required: LF, or CR
            // optionally followed by LF, and any other byte throws. The data starts after that
            // ending; after a lone CR, Position - 1 steps back over the extra byte read.
            while (m_LastChar == ' ')
            {
                m_LastChar = Stream.ReadByte();
            }
            if (m_LastChar == '\n')
			{
				return new PdfStreamObject(Doc, Stream.Position, _readObjID, dict);
			}
			else if (m_LastChar != '\r')
			{
				throw new PdfParserException(Strings.Parser_InvalidStreamObject, Stream.Position);
			}
			m_LastChar = Stream.ReadByte();
			if (m_LastChar < 0)
			{
				throw new PdfParserException(Strings.Parser_InvalidStreamObject, Stream.Position);
			}
			if (m_LastChar == '\n')
			{
				return new PdfStreamObject(Doc, Stream.Position, _readObjID, dict);
			}
			return new PdfStreamObject(Doc, Stream.Position - 1, _readObjID, dict);
		}

		/// <summary>
		/// Returns null at end of input, including when the input ends inside a comment.
		/// </summary>
		public string ReadIdentEx()
		{
			if (this.SkipWhiteSpaceChars() < 0)
			{
				return null;
			}
			if (m_LastChar == '%' && this.SkipComment() < 0)
			{
				return null;
			}
			return this.ReadIdent();
		}

		/// <summary>
		/// Differs from ContentStreamReader.Read by skipping a leading comment, reading integers as
		/// possible references, mapping "undefined" to PdfNull, and turning an unknown keyword into
		/// PdfNull with a logged warning.
		/// </summary>
		public override object Read()
		{
			if (this.SkipWhiteSpaceChars() < 0)
			{
				throw new PdfParserException(Strings.Parser_PdfObjectExpected, Stream.Position);
			}

			if (m_LastChar == '%' && this.SkipComment() < 0)
			{
				throw new PdfParserException(Strings.Parser_PdfObjectExpected, Stream.Position);
			}
			if (m_LastChar == '/')
			{
				return ReadName();
			}
			else if (m_LastChar == '(')
			{
				return ReadString();
			}
			else if (m_LastChar == '[')
			{
				return ReadArray();
			}
			else if (m_LastChar == '<')
			{
				m_LastChar = Stream.ReadByte();
				if (m_LastChar < 0)
				{
					throw new PdfParserException(Strings.Parser_HexStringOrDictionaryExpected, Stream.Position);
				}
				else if (m_LastChar == '<')
				{
					return ReadDict();
				}
				else
				{
					return ReadHexString();
				}
			}
			else if (m_LastChar == '.' || m_LastChar == '-' || m_LastChar == '+')
			{
				return ReadNumber(true);
			}
			else if (m_LastChar >= '0' && m_LastChar <= '9')
			{
				return ReadNumberOrRef();
			}
			else
			{
				var ident = this.ReadIdent();
				if (string.IsNullOrEmpty(ident))
				{
					throw new PdfParserException(Strings.Parser_PdfObjectExpected, Stream.Position);
				}
				switch (ident)
				{
					case "true":
						return true;

					case "false":
						return false;

					case "null":
					case "undefined":
						return PdfNull.Instance;

					default:
						var parserLog = PdfDocument.ParserLog;
						parserLog?.AddItem(new log.LogEntry(log.LogEntrySeverity.Warning, "Unknown ident [{0}] when parsing dictionary.", ident));
						return PdfNull.Instance;
				}


			}
		}
	}
}
