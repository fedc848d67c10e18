using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Text.Encodings
{
	/// <summary>
	/// The glyph names of the standard Latin character set (PDF 1.7, Annex D) and the symbols of the
	/// Mac OS Roman encoding, with their Unicode values. Single letters and digits names are added
	/// from their characters.
	/// </summary>
	internal static class GlyphList
	{
		/// <summary>
		/// Each item is name:hex. "Lslash:141" gives U+0141.
		/// </summary>
		private const string c_Names =
			"AE:C6 Aacute:C1 Acircumflex:C2 Adieresis:C4 Agrave:C0 Aring:C5 Atilde:C3 Ccedilla:C7 Eacute:C9 Ecircumflex:CA " +
			"Edieresis:CB Egrave:C8 Eth:D0 Euro:20AC Iacute:CD Icircumflex:CE Idieresis:CF Igrave:CC Lslash:141 Ntilde:D1 " +
			"OE:152 Oacute:D3 Ocircumflex:D4 Odieresis:D6 Ograve:D2 Oslash:D8 Otilde:D5 Scaron:160 Thorn:DE Uacute:DA " +
			"Ucircumflex:DB Udieresis:DC Ugrave:D9 Yacute:DD Ydieresis:178 Zcaron:17D aacute:E1 acircumflex:E2 acute:B4 " +
			"adieresis:E4 ae:E6 agrave:E0 ampersand:26 aring:E5 asciicircum:5E asciitilde:7E asterisk:2A at:40 atilde:E3 " +
			"backslash:5C bar:7C braceleft:7B braceright:7D bracketleft:5B bracketright:5D breve:2D8 brokenbar:A6 bullet:2022 " +
			"caron:2C7 ccedilla:E7 cedilla:B8 cent:A2 circumflex:2C6 colon:3A comma:2C copyright:A9 currency:A4 dagger:2020 " +
			"daggerdbl:2021 degree:B0 dieresis:A8 divide:F7 dollar:24 dotaccent:2D9 dotlessi:131 eacute:E9 ecircumflex:EA " +
			"edieresis:EB egrave:E8 eight:38 ellipsis:2026 emdash:2014 endash:2013 equal:3D eth:F0 exclam:21 exclamdown:A1 " +
			"fi:FB01 five:35 fl:FB02 florin:192 four:34 fraction:2044 germandbls:DF grave:60 greater:3E guillemotleft:AB " +
			"guillemotright:BB guilsinglleft:2039 guilsinglright:203A hungarumlaut:2DD hyphen:2D iacute:ED icircumflex:EE " +
			"idieresis:EF igrave:EC less:3C logicalnot:AC lslash:142 macron:AF minus:2212 mu:B5 multiply:D7 nine:39 " +
			"ntilde:F1 numbersign:23 oacute:F3 ocircumflex:F4 odieresis:F6 oe:153 ogonek:2DB ograve:F2 one:31 onehalf:BD " +
			"onequarter:BC onesuperior:B9 ordfeminine:AA ordmasculine:BA oslash:F8 otilde:F5 paragraph:B6 parenleft:28 " +
			"parenright:29 percent:25 period:2E periodcentered:B7 perthousand:2030 plus:2B plusminus:B1 question:3F " +
			"questiondown:BF quotedbl:22 quotedblbase:201E quotedblleft:201C quotedblright:201D quoteleft:2018 " +
			"quoteright:2019 quotesinglbase:201A quotesingle:27 registered:AE ring:2DA scaron:161 section:A7 semicolon:3B " +
			"seven:37 six:36 slash:2F space:20 sterling:A3 thorn:FE three:33 threequarters:BE threesuperior:B3 tilde:2DC " +
			"trademark:2122 two:32 twosuperior:B2 uacute:FA ucircumflex:FB udieresis:FC ugrave:F9 underscore:5F yacute:FD " +
			"ydieresis:FF yen:A5 zcaron:17E zero:30 nbspace:A0 nonbreakingspace:A0 sfthyphen:AD notequal:2260 infinity:221E " +
			"lessequal:2264 greaterequal:2265 partialdiff:2202 summation:2211 product:220F pi:3C0 integral:222B Omega:2126 " +
			"radical:221A approxequal:2248 Delta:2206 lozenge:25CA apple:F8FF";

		/// <summary>
		/// Returns a new dictionary on each call.
		/// </summary>
		public static Dictionary<string, char> Create()
		{
			var res = new Dictionary<string, char>();
			// The single-letter names A..Z and a..z map to the letters themselves.
			for (char c = 'A'; c <= 'Z'; c++)
			{
				res[c.ToString()] = c;
				res[char.ToLowerInvariant(c).ToString()] = char.ToLowerInvariant(c);
			}
			foreach (var item in c_Names.Split(' '))
			{
				int i = item.IndexOf(':');
				// A name listed twice keeps its last value.
				res[item.Substring(0, i)] = (char)System.Convert.ToInt32(item.Substring(i + 1), 16);
			}
			return res;
		}

		/// <summary>
		/// The names of the characters, the first name registered for a character winning.
		/// </summary>
		public static Dictionary<char, string> CreateReverse()
		{
			var res = new Dictionary<char, string>();
			// Where several names share a character (nbspace and nonbreakingspace both give 0xA0),
			// only one is kept. Which one follows the order in which Create's dictionary
			// enumerates.
			foreach (var kv in Create())
			{
				if (!res.ContainsKey(kv.Value))
					res[kv.Value] = kv.Key;
			}
			// These override the list, so 0xA0 and 0xAD take the plain names "space" and "hyphen"
			// in every encoding built from this table.
			res[(char)0xA0] = "space";
			res[(char)0xAD] = "hyphen";
			return res;
		}
	}
}
