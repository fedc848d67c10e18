namespace GrapeCity.Documents.Pdf.Text.Encodings
{
	/// <summary>
	/// PDFDocEncoding, the single-byte encoding of text strings (PDF 1.7, Annex D): Latin-1 but for
	/// the codes 0x18 to 0x1F and 0x80 to 0xA0.
	/// </summary>
	internal class DocEncoding : Encoding
	{
		public static readonly DocEncoding Instance = new DocEncoding();

		private const string c_Low = "\u02D8\u02C7\u02C6\u02D9\u02DD\u02DB\u02DA\u02DC";

		private const string c_High =
			"\u2022\u2020\u2021\u2026\u2014\u2013\u0192\u2044\u2039\u203A\u2212\u2030\u201E\u201C\u201D\u2018" +
			"\u2019\u201A\u2122\uFB01\uFB02\u0141\u0152\u0160\u0178\u017D\u0131\u0142\u0153\u0161\u017E\0\u20AC";

		private DocEncoding()
		{
			for (int code = 0; code < 256; code++)
			{
				char c = (char)code;
				if (code >= 0x18 && code <= 0x1F)
					c = c_Low[code - 0x18];
				else if (code >= 0x80 && code <= 0xA0)
					c = c_High[code - 0x80];
				CodeToUnicode[code] = c == '\0' && code != 0 ? null : c.ToString();
			}
		}

		/// <summary>
		/// The codes of the text, false when a character has none.
		/// </summary>
		public bool TryEncode(string text, out byte[] bytes)
		{
			bytes = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				int code = System.Array.IndexOf(CodeToUnicode, text[i].ToString());
				if (code < 0)
					return false;
				bytes[i] = (byte)code;
			}
			return true;
		}
	}
}
