namespace C1.Win.ExpressionEditor.Util
{
	/// <summary>
	/// Finds the words of an expression's text: a word is a run of characters between splitters
	/// (white space, operators, parentheses, commas, brackets and quotes).
	/// </summary>
	internal static class TextHelper
	{
		private const string Splitters = "+-*/%&=<>!(),[]'\"";

		public static bool IsSplitter(char ch)
		{
			return char.IsWhiteSpace(ch) || Splitters.IndexOf(ch) >= 0;
		}

		/// <summary>
		/// Gets the part of the word that ends at index (inclusive; an index past the end counts as
		/// the last character).
		/// </summary>
		public static string GetLeftSubstringByIndex(string text, int index)
		{
			int end = System.Math.Min(index, text.Length - 1);
			int start = end;
			while (start >= 0 && !IsSplitter(text[start]))
				start--;
			return end < 0 ? string.Empty : text.Substring(start + 1, end - start);
		}

		/// <summary>Gets the start of the word the position stands in or right after.</summary>
		public static int GetLeftWordPosition(string text, int index)
		{
			int start = System.Math.Min(index, text.Length);
			while (start > 0 && !IsSplitter(text[start - 1]))
				start--;
			return start;
		}

		/// <summary>Gets the end (exclusive) of the word the position stands in or right before.</summary>
		public static int GetRightWordPosition(string text, int index)
		{
			int end = System.Math.Max(index, 0);
			while (end < text.Length && !IsSplitter(text[end]))
				end++;
			return end;
		}

		/// <summary>Gets the word of the character at index, or the splitter itself.</summary>
		public static string GetWordByIndex(string text, int index)
		{
			if (index < 0 || index >= text.Length)
				return string.Empty;
			if (IsSplitter(text[index]))
				return text[index].ToString();
			int start = GetLeftWordPosition(text, index);
			return text.Substring(start, GetRightWordPosition(text, index) - start);
		}
	}
}
