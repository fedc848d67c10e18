using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// The PostScript table: the italic angle and underline metrics, and for version 2 the glyph
	/// names (indexes below 258 name the standard Macintosh glyphs, the rest are Pascal strings in
	/// the table).
	/// </summary>
	internal class PostTable : BinaryTable
	{
		/// <summary>
		/// The 258 glyph names of the standard Macintosh order.
		/// </summary>
		private static readonly string[] s_MacGlyphNames = (
			".notdef .null nonmarkingreturn space exclam quotedbl numbersign dollar percent ampersand quotesingle " +
			"parenleft parenright asterisk plus comma hyphen period slash zero one two three four five six seven eight nine " +
			"colon semicolon less equal greater question at A B C D E F G H I J K L M N O P Q R S T U V W X Y Z " +
			"bracketleft backslash bracketright asciicircum underscore grave a b c d e f g h i j k l m n o p q r s t u v w x y z " +
			"braceleft bar braceright asciitilde Adieresis Aring Ccedilla Eacute Ntilde Odieresis Udieresis aacute agrave " +
			"acircumflex adieresis atilde aring ccedilla eacute egrave ecircumflex edieresis iacute igrave icircumflex idieresis " +
			"ntilde oacute ograve ocircumflex odieresis otilde uacute ugrave ucircumflex udieresis dagger degree cent sterling " +
			"section bullet paragraph germandbls registered copyright trademark acute dieresis notequal AE Oslash infinity " +
			"plusminus lessequal greaterequal yen mu partialdiff summation product pi integral ordfeminine ordmasculine Omega " +
			"ae oslash questiondown exclamdown logicalnot radical florin approxequal Delta guillemotleft guillemotright ellipsis " +
			"nonbreakingspace Agrave Atilde Otilde OE oe endash emdash quotedblleft quotedblright quoteleft quoteright divide " +
			"lozenge ydieresis Ydieresis fraction currency guilsinglleft guilsinglright fi fl daggerdbl periodcentered " +
			"quotesinglbase quotedblbase perthousand Acircumflex Ecircumflex Aacute Edieresis Egrave Iacute Icircumflex " +
			"Idieresis Igrave Oacute Ocircumflex apple Ograve Uacute Ucircumflex Ugrave dotlessi circumflex tilde macron breve " +
			"dotaccent ring cedilla hungarumlaut ogonek caron Lslash lslash Scaron scaron Zcaron zcaron brokenbar Eth eth " +
			"Yacute yacute Thorn thorn minus multiply onesuperior twosuperior threesuperior onehalf onequarter threequarters " +
			"franc Gbreve gbreve Idotaccent Scedilla scedilla Cacute cacute Ccaron ccaron dcroat").Split(' ');

		/// <summary>
		/// Indexed by glyph; null when the table names no glyphs. Indexes below 258 read
		/// s_MacGlyphNames directly, so that list must keep exactly 258 names in their order.
		/// </summary>
		private readonly string[] _glyphNames;
		private Dictionary<string, ushort> _glyphIndexes;

		internal unsafe PostTable(byte* p, int length, int numGlyphs)
			: base(p, length, TableTag.post)
		{
			int version = BE.ReadLONG(p);
			// Any other version, or a version 2.0 table too short for its header, names no glyphs.
			if (version == PostVersion.V10)
			{
				// Version 1.0 names glyphs in the standard order, so there are no more names than
				// that list or the font's glyphs.
				_glyphNames = new string[System.Math.Min(numGlyphs, s_MacGlyphNames.Length)];
				System.Array.Copy(s_MacGlyphNames, _glyphNames, _glyphNames.Length);
			}
			else if (version == PostVersion.V20 && length >= 34)
			{
				// Bytes 0–31 are the fixed header; the length check keeps this count inside the
				// table.
				int count = BE.ReadUSHORT_Int(p + 32);
				var extra = new List<string>();
				// Pascal strings follow the index array: a length byte, then that many ASCII
				// bytes.
				byte* s = p + 34 + count * 2;
				byte* end = p + length;
				while (s < end)
				{
					int len = *s;
					// A string running past the table end ends the list.
					if (s + 1 + len > end)
						break;
					extra.Add(Encoding.ASCII.GetString(s + 1, len));
					s += 1 + len;
				}
				_glyphNames = new string[count];
				for (int i = 0; i < count; i++)
				{
					int index = BE.ReadUSHORT_Int(p + 34 + i * 2);
					// E.g. index 260 names extra[2]; an index past the strings read gives null.
					_glyphNames[i] = index < 258 ? s_MacGlyphNames[index] : (index - 258 < extra.Count ? extra[index - 258] : null);
				}
			}
		}

		/// <summary>
		/// The glyph's name, or null when the table names no glyphs.
		/// </summary>
		public string GetGlyphName(int glyphIndex)
		{
			return _glyphNames != null && glyphIndex >= 0 && glyphIndex < _glyphNames.Length ? _glyphNames[glyphIndex] : null;
		}

		public bool TryGetGlyphIndex(string glyphName, out ushort glyphIndex)
		{
			glyphIndex = 0;
			if (_glyphNames == null || glyphName == null)
				return false;
			if (_glyphIndexes == null)
			{
				var map = new Dictionary<string, ushort>();
				// Built on first use; walking downwards lets the lowest index win when two glyphs
				// share a name.
				for (int i = _glyphNames.Length - 1; i >= 0; i--)
				{
					if (_glyphNames[i] != null)
						map[_glyphNames[i]] = (ushort)i;
				}
				_glyphIndexes = map;
			}
			return _glyphIndexes.TryGetValue(glyphName, out glyphIndex);
		}
	}
}
