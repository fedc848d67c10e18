namespace C1.Win.Input.GrapeCity.Text
{
	/// <summary>
	/// The characters one typed character may be converted to (half/full width, case, kana forms), which a
	/// filter tries in turn until one is valid.
	/// </summary>
	internal abstract class ConvertedCharSet
	{
		/// <summary>Gets the characters the set is built from.</summary>
		public abstract char[] Seed { get; }

		/// <summary>Gets the one character that every form of the set maps to.</summary>
		public abstract char Key { get; }

		/// <summary>Gets an enumerator over the converted forms.</summary>
		public abstract IConvertedCharSetEnumerator GetEnumerator();

		/// <summary>
		/// Creates the set for the character at an index: letters, kana (a half-width kana with the voiced
		/// mark after it), or any other character.
		/// </summary>
		public static ConvertedCharSet CreateConvertedCharSet(string text, int index)
		{
			char c = text[index];
			if (CharHelper.IsAlphabet(c))
				return new AlphabetConvertedCharSet(c);
			if (CharHelper.IsHiragana(c) || CharHelper.IsKatakana(c))
			{
				if (index + 1 < text.Length && !CharHelper.IsFullWidth(c))
					return new KanaConvertedCharSet(c, text[index + 1]);
				return new KanaConvertedCharSet(c);
			}
			return new NormalConvertedCharSet(c);
		}
	}
}
