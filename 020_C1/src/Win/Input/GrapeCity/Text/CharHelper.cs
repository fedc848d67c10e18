namespace C1.Win.Input
{
	/// <summary>
	/// Classifies and converts characters for Japanese input: half and full width, hiragana and katakana,
	/// small and large kana.
	/// </summary>
	internal static class CharHelper
	{
		// Half-width katakana U+FF66..U+FF9D and the full-width katakana each stands for.
		private const string HalfKana = "ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝ";
		private const string FullKana = "ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン";
		// Kana that take the voiced mark (dakuten) and their voiced forms; the semi-voiced (handakuten) ones.
		private const string Unvoiced = "カキクケコサシスセソタチツテトハヒフヘホウ";
		private const string Voiced = "ガギグゲゴザジズゼゾダヂヅデドバビブベボヴ";
		private const string SemiUnvoiced = "ハヒフヘホ";
		private const string SemiVoiced = "パピプペポ";
		// Small kana and their large forms (katakana; hiragana maps through ToKatakana).
		private const string SmallKana = "ァィゥェォャュョッヮヵヶ";
		private const string LargeKana = "アイウエオヤユヨツワカケ";
		private const char VoicedMark = 'ﾞ';
		private const char SemiVoicedMark = 'ﾟ';

		public static bool IsAlphabet(char c)
		{
			return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= 'Ａ' && c <= 'Ｚ') || (c >= 'ａ' && c <= 'ｚ');
		}

		public static bool IsLower(char c)
		{
			return char.IsLower(c);
		}

		public static bool IsFullWidth(char c)
		{
			if (c < 0x0100)
				return false;
			if (c >= 0xFF61 && c <= 0xFFDC)
				return false;
			return !(c >= 0xFFE8 && c <= 0xFFEE);
		}

		public static bool IsHiragana(char c)
		{
			return c >= 'ぁ' && c <= 'ゖ';
		}

		public static bool IsKatakana(char c)
		{
			return (c >= 'ァ' && c <= 'ヺ') || c == 'ー' || (c >= 'ｦ' && c <= 'ﾝ');
		}

		public static bool IsLowerKana(char c)
		{
			return SmallKana.IndexOf(ToKatakana(c)) >= 0 || "ｧｨｩｪｫｬｭｮｯ".IndexOf(c) >= 0;
		}

		public static bool HasLowerKana(char c)
		{
			char k = IsFullWidth(c) ? ToKatakana(c) : ToFullWidth(c);
			return LargeKana.IndexOf(k) >= 0 && !IsLowerKana(c);
		}

		public static char ToLowerKana(char c)
		{
			if (!IsFullWidth(c))
			{
				int h = "ｱｲｳｴｵﾔﾕﾖﾂ".IndexOf(c);
				return h < 0 ? c : "ｧｨｩｪｫｬｭｮｯ"[h];
			}
			int i = LargeKana.IndexOf(ToKatakana(c));
			if (i < 0)
				return c;
			char small = SmallKana[i];
			return IsHiragana(c) ? ToHiragana(small) : small;
		}

		public static char ToUpperKana(char c)
		{
			if (!IsFullWidth(c))
			{
				int h = "ｧｨｩｪｫｬｭｮｯ".IndexOf(c);
				return h < 0 ? c : "ｱｲｳｴｵﾔﾕﾖﾂ"[h];
			}
			int i = SmallKana.IndexOf(ToKatakana(c));
			if (i < 0)
				return c;
			char large = LargeKana[i];
			return IsHiragana(c) ? ToHiragana(large) : large;
		}

		public static char ToHiragana(char c)
		{
			return c >= 'ァ' && c <= 'ヶ' ? (char)(c - 0x60) : c;
		}

		public static char ToKatakana(char c)
		{
			return IsHiragana(c) ? (char)(c + 0x60) : c;
		}

		public static char ToFullWidth(char c)
		{
			if (c == ' ')
				return '\u3000';
			if (c >= '!' && c <= '~')
				return (char)(c + 0xFEE0);
			int i = HalfKana.IndexOf(c);
			if (i >= 0)
				return FullKana[i];
			switch (c)
			{
				case '｡': return '。';
				case '｢': return '「';
				case '｣': return '」';
				case '､': return '、';
				case '･': return '・';
				case VoicedMark: return '゛';
				case SemiVoicedMark: return '゜';
			}
			return c;
		}

		/// <summary>
		/// Converts a half-width kana, with the voiced mark that may follow it, to one full-width character.
		/// </summary>
		/// <param name="canCombine">Set when the second character was a mark that combined with the first.</param>
		public static char ToFullWidth(out bool canCombine, char[] characters)
		{
			canCombine = false;
			char full = ToFullWidth(characters[0]);
			if (characters.Length > 1)
			{
				int i;
				if (characters[1] == VoicedMark && (i = Unvoiced.IndexOf(full)) >= 0)
				{
					canCombine = true;
					return Voiced[i];
				}
				if (characters[1] == SemiVoicedMark && (i = SemiUnvoiced.IndexOf(full)) >= 0)
				{
					canCombine = true;
					return SemiVoiced[i];
				}
			}
			return full;
		}

		public static char ToHalfWidth(char c)
		{
			return ToHalfWidthEx(c)[0];
		}

		/// <summary>
		/// Converts a full-width character to half width; a voiced katakana gives two characters, the base
		/// kana and its mark.
		/// </summary>
		public static char[] ToHalfWidthEx(char c)
		{
			if (c == '\u3000')
				return new[] { ' ' };
			if (c >= '！' && c <= '～')
				return new[] { (char)(c - 0xFEE0) };
			char k = ToKatakana(c);
			int i = Voiced.IndexOf(k);
			if (i >= 0)
				return new[] { HalfKana[FullKana.IndexOf(Unvoiced[i])], VoicedMark };
			i = SemiVoiced.IndexOf(k);
			if (i >= 0)
				return new[] { HalfKana[FullKana.IndexOf(SemiUnvoiced[i])], SemiVoicedMark };
			i = FullKana.IndexOf(k);
			if (i >= 0)
				return new[] { HalfKana[i] };
			switch (c)
			{
				case '。': return new[] { '｡' };
				case '「': return new[] { '｢' };
				case '」': return new[] { '｣' };
				case '、': return new[] { '､' };
				case '・': return new[] { '･' };
			}
			return new[] { c };
		}
	}

	/// <summary>
	/// Byte lengths of text as a double-byte (Shift-JIS style) code page counts them: one byte for a
	/// half-width character, two for any other.
	/// </summary>
	internal static class JpnHelper
	{
		public static bool IsDBCS(char c)
		{
			return CharHelper.IsFullWidth(c);
		}

		public static int GetByteLength(string text)
		{
			int length = 0;
			if (text != null)
			{
				foreach (char c in text)
					length += IsDBCS(c) ? 2 : 1;
			}
			return length;
		}
	}
}
