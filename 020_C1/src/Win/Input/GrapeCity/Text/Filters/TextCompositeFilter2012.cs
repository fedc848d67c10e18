using System;

namespace C1.Win.Input.GrapeCity.Text.Filters
{
	/// <summary>
	/// A character filter set by a format of category letters: 'A' upper-case letters, 'a' lower-case
	/// letters, '9' digits, '#' digits and signs, '@' symbols, 'K' katakana, 'J' hiragana, 'B' spaces, each
	/// half-width as written and full-width when written full-width ('Ａ', 'ｋ'...); 'Z' any full-width and
	/// 'H' any half-width character. A character passes when one category of the format takes it.
	/// </summary>
	internal class TextCompositeFilter2012 : CharacterFilter
	{
		private string _format = string.Empty;

		/// <summary>Gets or sets the format.</summary>
		public string Format
		{
			get { return _format; }
			set
			{
				ParseFormat(value);
				_format = value ?? string.Empty;
			}
		}

		/// <summary>Checks the format; an unknown category letter throws.</summary>
		protected virtual void ParseFormat(string format)
		{
			if (format == null)
				return;
			foreach (char f in format)
			{
				char h = CharHelper.IsFullWidth(f) ? CharHelper.ToHalfWidth(f) : f;
				if ("Aa9#@KJBZHＺＨ".IndexOf(char.ToUpperInvariant(h) == 'A' ? h : char.ToUpperInvariant(h)) < 0)
					throw new ArgumentException(SR.GetString("Exception.TextFilter.Format.Invalid"));
			}
		}

		public override bool IsValid(string text, int index, out int charLength)
		{
			charLength = 1;
			char c = text[index];
			foreach (char f in _format)
			{
				if (Accepts(f, c))
					return true;
			}
			return false;
		}

		private static bool Accepts(char format, char c)
		{
			bool fullFormat = CharHelper.IsFullWidth(format);
			char f = fullFormat ? CharHelper.ToHalfWidth(format) : format;
			bool full = CharHelper.IsFullWidth(c);
			switch (f)
			{
				case 'Z': return full;
				case 'H': return !full;
			}
			if (full != fullFormat)
				return false;
			char h = full ? CharHelper.ToHalfWidth(c) : c;
			switch (char.ToUpperInvariant(f) == 'A' ? f : char.ToUpperInvariant(f))
			{
				case 'A': return h >= 'A' && h <= 'Z';
				case 'a': return h >= 'a' && h <= 'z';
				case '9': return h >= '0' && h <= '9';
				case '#': return (h >= '0' && h <= '9') || h == '+' || h == '-' || h == '.' || h == ',';
				case '@': return h < 0x80 && (char.IsPunctuation(h) || char.IsSymbol(h));
				case 'K': return CharHelper.IsKatakana(c);
				case 'J': return CharHelper.IsHiragana(c);
				case 'B': return char.IsWhiteSpace(c);
			}
			return false;
		}
	}
}
