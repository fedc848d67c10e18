/*
 * Provides ContentStreamReader, which splits a content stream into steps of one operator with its
 * operands, plus extension methods that pop typed operands off the resulting stack. Next clears
 * the stack, pushes each operand value until an operator keyword appears, and records that keyword
 * in Operator. A BI operator is read together with its inline image dictionary and data and is
 * reported as EI, with the image pushed when inline images are parsed. Callers pop operands in
 * reverse order of appearance. Each TryPop helper returns false, and logs to PdfDocument.ParserLog
 * on a type mismatch, when the stack is empty or the value has the wrong type.
 */
using log = GrapeCity.Documents.Pdf.Log;
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics;
using System.Numerics;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Graphics.Images;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal static class OperandStackExt
	{
		/// <summary>
		/// Pops the top value, then converts it. The value is removed even when conversion fails,
		/// so a failed call still shrinks the stack; the same holds for every helper below.
		/// </summary>
		public static bool TryPopFloat(this IOperandStack stack, out float v)
		{
			v = 0;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (!PdfUtil.TryAsFloat(value, out v))
			{
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(float)));
				return false;
			}
			return true;
		}

		public static bool TryPopInt(this IOperandStack stack, out int v)
		{
			v = 0;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (!PdfUtil.TryAsInt(value, out v))
			{
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(int)));
				return false;
			}
			return true;
		}

		public static bool TryPopName(this IOperandStack stack, out string v)
		{
			v = null;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (!PdfUtil.TryAsName(value, out v))
			{
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(string)));
				return false;
			}

			return true;
		}

		public static bool TryPopString(this IOperandStack stack, out PdfString v)
		{
			v = null;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (!PdfUtil.TryAsString(value, out v))
			{
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(PdfString)));
				return false;
			}
			return true;
		}

		public static bool TryPopArray(this IOperandStack stack, out IPdfArrayHolder v)
		{
			v = null;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (!PdfUtil.TryAsArray(value, out v))
			{
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(IPdfArrayHolder)));
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null operand counts as success with v null; any other non-image value is logged and
		/// rejected.
		/// </summary>
		public static bool TryPopImage(this IOperandStack stack, out PdfInlineImage v)
		{
			v = null;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (value == null || value is PdfInlineImage)
			{
				v = (PdfInlineImage)value;
				return true;
			}
			PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument(value, typeof(PdfInlineImage)));
			return false;
		}

		/// <summary>
		/// The operand may be an inline dictionary or a name of a property list resource; the
		/// dictionary form is tried first.
		/// </summary>
		public static bool TryPopPropertyList(this IOperandStack stack, out IPdfDictHolder dict, out string propertyListResourceName)
		{
			dict = null;
			propertyListResourceName = null;
			object value;
			if (!stack.TryPop(out value))
				return false;
			if (PdfUtil.TryAsDict(value, out dict))
				return true;
			if (PdfUtil.TryAsName(value, out propertyListResourceName))
				return true;
			PdfDocument.ParserLog?.AddItem(new log.LogEntryContentInvalidArgument("Invalid argument. " + PdfUtil.FormatValue(value)
				+ " can not be converted to " + typeof(IPdfDictHolder).FullName + " or " + typeof(string).FullName + "."));
			return false;
		}

		/// <summary>
		/// Operands appear as "a b c d e f", so f is popped first; "1 0 0 1 10 20 cm" gives a
		/// translation of (10, 20). If any pop fails, v stays Identity and the values already
		/// popped are lost.
		/// </summary>
		public static bool TryPopMatrix(this IOperandStack stack, out Matrix3x2 v)
		{
			v = Matrix3x2.Identity;
			float a, b, c, d, e, f;
			if (stack.TryPopFloat(out f) && stack.TryPopFloat(out e) && stack.TryPopFloat(out d)
				&& stack.TryPopFloat(out c) && stack.TryPopFloat(out b) && stack.TryPopFloat(out a))
			{
				v = new Matrix3x2(a, b, c, d, e, f);
				return true;
			}
			return false;
		}

		public static bool TryPopFloatArray(this IOperandStack stack, out float[] v)
		{
			v = null;
			IPdfArrayHolder a;
			if (!stack.TryPopArray(out a))
				return false;
			// A null result means the array could not be read as floats; the array has already
			// been removed from the stack.
			v = a.TryAsFloatArray();
			if (v == null)
				return false;
			return true;
		}

		/// <summary>
		/// Enum.TryParse compares the name with member names case-sensitively in this overload, and
		/// also accepts numeric strings.
		/// </summary>
		public static bool TryPopEnum<T>(this IOperandStack stack, out T v) where T : struct
		{
			v = new T();
			string name;
			if (!stack.TryPopName(out name))
				return false;
			if (Enum.TryParse<T>(name, out v))
				return true;
			return false;
		}
	}

	internal class ContentStreamReader : PdfStreamReaderBase, IContentStreamEnumerator
	{
		/// <summary>
		/// Marks a bare keyword token so that Next can tell operators from operands; names come
		/// back from ReadName as plain values.
		/// </summary>
		public class Ident
		{
			public readonly string Value;

			public Ident(string value)
			{
				Value = value;
			}
		}

		/// <summary>
		/// The top of the stack is the last list element: Push appends and TryPop removes from the
		/// end, logging a warning when the stack is empty.
		/// </summary>
		public class OperandStack : List<object>, IOperandStack
		{
			public readonly ContentStreamReader Reader;

			public OperandStack(ContentStreamReader reader)
			{
				Reader = reader;
			}

			public bool TryPop(out object v)
			{
				if (Count > 0)
				{
					v = this[Count - 1];
					RemoveAt(Count - 1);
					return true;
				}
				v = null;
				PdfDocument.ParserLog?.AddItem(new log.LogEntryContentStreamWarning("Invalid count of arguments."));
				return false;
			}

			public void Push(object v)
			{
				this.Add(v);
			}

			PdfDocument IOperandStack.Doc
			{
				get
				{
					return Reader.Doc;
				}
			}
		}

		private PdfDocument _doc;
		private OperandStack _operands;
		private string _operator;
		private bool _parseInlineImages;
        private ResourceDictionary _resourceDictionary;

		public ContentStreamReader(PdfDocument doc, System.IO.Stream stream, bool parseInlineImages, ResourceDictionary resourceDictionary)
			: base(stream)
		{
			_doc = doc;
			_parseInlineImages = parseInlineImages;
            _resourceDictionary = resourceDictionary;
			_operands = new OperandStack(this);
		}

		/// <summary>
		/// Scans byte by byte for the EI that ends inline image data, keeping the previous three
		/// bytes in aa, ba and ca. When ba and ca are 'E' and 'I' (69, 73) and the current byte is
		/// whitespace, that position becomes a candidate. For text-filtered data the byte before E
		/// must also be whitespace; for other data that check is skipped. A candidate is accepted
		/// once the next ten bytes are printable ASCII or line breaks, or the stream ends first.
		/// Any other byte cancels the candidate and scanning goes on. With no candidate, end of
		/// stream throws.
		/// </summary>
		private void SkipEI(bool textContent)
		{
			int aa = -1, ba = -1;
			int ca = -1;
			long posA = -1, posB = -1;
			int ret = -1;
			int noBytesLeft = -1;

			while (true)
			{
				m_LastChar = Stream.ReadByte();

				if (!textContent || aa == 32 || aa == 13 || aa == 10 || aa == 9)
				{
					if (ba == 69 && ca == 73)
					{
						if (m_LastChar == 32 || m_LastChar == 13 || m_LastChar == 10 || m_LastChar == 9)
						{
							posA = Stream.Position;
							ret = m_LastChar;
							noBytesLeft = 10;
						}
					}
				}

				aa = ba;
				ba = ca;
				ca = m_LastChar;

				if (noBytesLeft == 0)
				{
					m_LastChar = ret;
					Stream.Seek(posA, System.IO.SeekOrigin.Begin);
					return;
				}
				else if (noBytesLeft > 0)
				{
					if (m_LastChar < 0)
					{
						m_LastChar = ret;
						Stream.Seek(posA, System.IO.SeekOrigin.Begin);
						return;
					}
					
					if (m_LastChar == '\n' || m_LastChar == '\r')
					{
						// it's okay
					}
					else if (m_LastChar < 32 || m_LastChar > 127)
					{
						noBytesLeft = -1;
						continue;
					}
					noBytesLeft--;
				}
				else if (m_LastChar < 0)
					break;
			}
			throw new PdfParserException(Strings.Parser_InvalidInlineImage, Stream.Position);
		}

		/// <summary>
		/// Reads key/value pairs after BI until the ID keyword; any other keyword or a key that is
		/// not a name throws. Filter, or its short form F, decides whether the data is
		/// text-encoded, which makes the EI search stricter.
		/// </summary>
		private void ReadInlineImage()
		{
			var dict = new PdfDict();
			while (true)
			{
				var v = this.Read();
				var ident = v as Ident;
				if (ident != null)
				{
					var name = ident.Value;
					if (name == "ID")
					{
						break;
					}
					else
					{
						throw new PdfParserException(Strings.Parser_InvalidInlineImage, Stream.Position);
					}
				}

				string key;
				if (!PdfUtil.TryAsName(v, out key))
				{
					throw new PdfParserException(Strings.Parser_InvalidInlineImage, Stream.Position);
				}
				v = Read();
				dict.Add(key, v);
			}
			string[] filters;
			if (!dict.TryGetNameArray("Filter", out filters))
			{
				dict.TryGetNameArray("F", out filters);
			}

			var isTextContent = false;
			if (filters != null && filters.Length > 0)
			{
				isTextContent = Filters.DecodeFilterBase.IsTextFilter(filters[0]);
			}

			var imageContentStartsAt = Stream.Position;
			this.SkipEI(isTextContent);
			if (_parseInlineImages)
			{
				var pos = this.Stream.Position;
				this.Stream.Seek(imageContentStartsAt, System.IO.SeekOrigin.Begin);

				var image = new PdfInlineImage(this.Doc);
				// SkipEI leaves the stream just past "EI" and the whitespace byte after it, so 3
				// is subtracted to give the data length.
				if (!image.Read(dict, this.Stream, pos - imageContentStartsAt - 3, _resourceDictionary))
				{
					throw new PdfParserException(Strings.Parser_InvalidInlineImage, Stream.Position);
				}

				// Restores the position after the EI so that the next Next call continues from
				// there, whatever image.Read consumed.
				this.Stream.Position = pos;

				this._operands.Push(image);
			}
			// The operator is EI whether or not the image was parsed, so the whole BI ... ID ...
			// EI block is a single step for callers.
			_operator = "EI";
		}

		/// <summary>
		/// Unlike PdfDocStreamReaderBase.Read, digits always go through ReadNumber rather than
		/// being tried as an "n g R" reference, and an unknown keyword is returned as an Ident,
		/// which is how Next finds operators.
		/// </summary>
		public override object Read()
		{
			if (this.SkipWhiteSpaceChars() < 0)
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
				return ReadNumber(false);
			}
			else if (m_LastChar >= '0' && m_LastChar <= '9')
			{
				return ReadNumber(false);
			}
			else
			{
				var ident = this.ReadIdent();
				switch (ident)
				{
					case "true":
						return true;

					case "false":
						return false;

					case "null":
						return PdfNull.Instance;

					default:
						return new Ident(ident);
				}
			}
		}

		/// <summary>
		/// Returns false at end of stream, with Operator null and the stack empty. Otherwise values
		/// pile up until the first Ident: "0 0 1 rg" leaves 0, 0 and 1 on the stack and sets
		/// Operator to "rg".
		/// </summary>
		public bool Next()
		{
			_operands.Clear();

			while (true)
			{
				if (this.SkipWhiteSpaceChars() < 0)
				{
					_operands.Clear();
					_operator = null;
					return false;
				}

				var v = this.Read();
				var ident = v as Ident;
				if (ident != null)
				{
					if (ident.Value == "BI")
					{
						this.ReadInlineImage();
					}
					else
					{
						_operator = ident.Value;
					}
					break;
				}

				_operands.Add(v);
			}
			return true;
		}

		public bool ParseInlineImages
		{
			get
			{
				return _parseInlineImages;
			}
		}

		public string Operator
		{
			get
			{
				return _operator;
			}
		}

		public OperandStack Operands
		{
			get
			{
				return _operands;
			}
		}

		public override PdfDocument Doc
		{
			get
			{
				return _doc;
			}
		}

		bool IContentStreamEnumerator.Next()
		{
			return this.Next();
		}

		string IContentStreamEnumerator.Operator
		{
			get
			{
				return _operator;
			}
		}

		IOperandStack IContentStreamEnumerator.Operands
		{
			get
			{
				return _operands;
			}
		}
	}
}
