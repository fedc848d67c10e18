/*
 * Holds a single-byte font encoding as three tables: code to glyph name, glyph name to code, and
 * code to Unicode text. Register keeps the three tables in step, taking Unicode from a shared
 * glyph list, and TryGetUnicode reads it back. The nested Parser turns a PDF Encoding value into
 * an instance. A name gives one of three shared predefined encodings. A dictionary gives a
 * CustomEncoding built from its BaseEncoding, which defaults to standard, plus its Differences
 * array, then finished by Update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text.Encodings
{
	internal abstract class Encoding : IPdfIndirectSerializableObject
	{
		private static readonly Dictionary<string, char> s_GlyphNameToUnicode = GlyphList.Create();

		public string[] CodeToGlyphName;

		public Dictionary<string, byte> GlyphNameToCode;

		public string[] CodeToUnicode;

		protected Encoding()
		{
			GlyphNameToCode = new Dictionary<string, byte>();
			// Every code starts as .notdef with no text; only tab, line feed and carriage return
			// get text without being registered.
			CodeToGlyphName = new string[256];
			CodeToUnicode = new string[256];
			for (int i = 0; i < 256; i++)
			{
				CodeToGlyphName[i] = ".notdef";
				CodeToUnicode[i] = null;
			}
			CodeToUnicode[9] = "\t";
			CodeToUnicode[10] = "\n";
			CodeToUnicode[13] = "\r";
		}

		internal virtual PdfObjID OldObjID
		{
			get
			{
				return PdfObjID.Empty;
			}
			set
			{
			}
		}

		internal virtual void Loaded(PdfDocument doc)
		{
		}

		/// <summary>
		/// Registering a glyph name again makes its last code win in GlyphNameToCode. A name absent
		/// from the glyph list leaves that code's existing Unicode text as it was.
		/// </summary>
		public void Register(byte code, string glyphName)
		{
			CodeToGlyphName[code] = glyphName;
			GlyphNameToCode[glyphName] = code;
			char value;
			if (s_GlyphNameToUnicode.TryGetValue(glyphName, out value))
			{
				CodeToUnicode[code] = new string(value, 1);
			}
		}

		/// <summary>
		/// pdfCode indexes a 256-entry array, so a value of 256 or more throws.
		/// </summary>
		public bool TryGetUnicode(uint pdfCode, out string value)
		{
			value = CodeToUnicode[pdfCode];
			return value != null;
		}

		/// <summary>
		/// The comparison is by reference, so a CustomEncoding yields null even if it matches a
		/// predefined one.
		/// </summary>
		public static string GetEncodingName(Encoding pe)
		{
			if (pe == AdobeStandardEncoding.Instance)
			{
				return "StandardEncoding";
			}
			if (pe == WinAnsiEncoding.Instance)
			{
				return "WinAnsiEncoding";
			}
			if (pe == MacRomanEncoding.Instance)
			{
				return "MacRomanEncoding";
			}
			return null;
		}

		public static Encoding GetEncodingByName(string name)
		{
			if (name == "StandardEncoding")
			{
				return AdobeStandardEncoding.Instance;
			}
			if (name == "WinAnsiEncoding")
			{
				return WinAnsiEncoding.Instance;
			}
			if (name == "MacRomanEncoding")
			{
				return MacRomanEncoding.Instance;
			}
			return null;
		}

		PdfObjID IPdfIndirectSerializableObject.OldObjID
		{
			get
			{
				return OldObjID;
			}
			set
			{
				OldObjID = value;
			}
		}

		void IPdfIndirectSerializableObject.Loaded(PdfDocument doc)
		{
			Loaded(doc);
		}

		internal class Parser : PdfObjParser<Encoding, object>
		{
			public static readonly Encoding.Parser Instance = new Encoding.Parser();

			/// <summary>
			/// Differences holds a start code followed by names for consecutive codes, e.g. [32 /a
			/// /b 40 /c] registers 32=a, 33=b and 40=c. Parsing stops at the first entry that is
			/// neither a name in a run nor an integer.
			/// </summary>
			private void ParseDifferences(CustomEncoding pce, IPdfArrayHolder pah)
			{
				int i = 0;
				while (i < pah.Value.Count)
				{
					if (!pah.TryGetInt(i, out int value, true))
					{
						return;
					}
					i++;
					int num = i;
					while (i < pah.Value.Count && pah.TryGetName(i, out string value2, false))
					{
						int num2 = value + i - num;
						pce.Register((byte)num2, value2);
						pce.Differences[num2] = value2;
						i++;
					}
				}
			}

			protected override bool TryParse(PdfParser parser, object value, out Encoding obj)
			{
				if (value is string { Length: >0 } text)
				{
					Encoding encodingByName = GetEncodingByName(text);
					obj = encodingByName;
					return encodingByName != null;
				}
				if (!(value is IPdfDictHolder pdh))
				{
					obj = null;
					return false;
				}
				CustomEncoding customEncoding = new CustomEncoding();
				customEncoding.BaseEncoding = pdh.GetObject<Encoding, Encoding, object>(parser.Doc, "BaseEncoding", Parser.Instance);
				if (customEncoding.BaseEncoding == null)
				{
					customEncoding.BaseEncoding = AdobeStandardEncoding.Instance;
				}
				if (pdh.TryGetArray("Differences", out IPdfArrayHolder pah))
				{
					ParseDifferences(customEncoding, pah);
				}
				customEncoding.Update();
				obj = customEncoding;
				return true;
			}
		}
	}
}
