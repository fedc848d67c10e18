namespace GrapeCity.Documents.Pdf.Text.Encodings
{
	/// <summary>
	/// StandardEncoding, the built-in encoding of the Latin Type 1 fonts (PDF 1.7, Annex D).
	/// </summary>
	internal class AdobeStandardEncoding : Encoding
	{
		public static readonly AdobeStandardEncoding Instance = new AdobeStandardEncoding();

		/// <summary>
		/// Codes from 0xA1 on, as code:name.
		/// </summary>
		private const string c_High =
			"A1:exclamdown A2:cent A3:sterling A4:fraction A5:yen A6:florin A7:section A8:currency A9:quotesingle " +
			"AA:quotedblleft AB:guillemotleft AC:guilsinglleft AD:guilsinglright AE:fi AF:fl B1:endash B2:dagger " +
			"B3:daggerdbl B4:periodcentered B6:paragraph B7:bullet B8:quotesinglbase B9:quotedblbase BA:quotedblright " +
			"BB:guillemotright BC:ellipsis BD:perthousand BF:questiondown C1:grave C2:acute C3:circumflex C4:tilde " +
			"C5:macron C6:breve C7:dotaccent C8:dieresis CA:ring CB:cedilla CD:hungarumlaut CE:ogonek CF:caron D0:emdash " +
			"E1:AE E3:ordfeminine E8:Lslash E9:Oslash EA:OE EB:ordmasculine F1:ae F5:dotlessi F8:lslash F9:oslash FA:oe " +
			"FB:germandbls";

		private AdobeStandardEncoding()
		{
			var names = GlyphList.CreateReverse();
			// Codes 32..126 take the glyph name of the same ASCII character.
			for (int code = 32; code < 127; code++)
			{
				if (names.TryGetValue((char)code, out var name))
					Register((byte)code, name);
			}
			// StandardEncoding differs from ASCII at 0x27 and 0x60, so these must come after the
			// loop to override it.
			Register(0x27, "quoteright");
			Register(0x60, "quoteleft");
			// Each item is two hex digits, a colon and the name: "A1:exclamdown" registers 0xA1.
			foreach (var item in c_High.Split(' '))
				Register(System.Convert.ToByte(item.Substring(0, 2), 16), item.Substring(3));
		}
	}
}
