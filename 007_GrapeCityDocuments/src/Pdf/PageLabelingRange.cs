using System.Text;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// A page label range (PDF 1.7, 12.4.2): from its first page on, pages are labelled with the
	/// prefix and a number counted from StartNumber in the range's style.
	/// </summary>
	internal class PageLabelingRange
	{
		public PageLabelingRange(int firstPageIndex, NumberingStyle style, string prefix, int startNumber)
		{
			FirstPageIndex = firstPageIndex;
			NumberingStyle = style;
			Prefix = prefix;
			StartNumber = startNumber;
		}

		public int FirstPageIndex { get; }

		public NumberingStyle NumberingStyle { get; }

		public string Prefix { get; }

		public int StartNumber { get; }

		/// <summary>
		/// The label of the page at pageIndex, which lies in this range.
		/// </summary>
		public string GetPageLabel(int pageIndex)
		{
			int n = StartNumber + pageIndex - FirstPageIndex;
			string number;
			switch (NumberingStyle)
			{
				case NumberingStyle.DecimalArabic:
					number = n.ToString();
					break;
				case NumberingStyle.UppercaseRoman:
					number = ToRoman(n);
					break;
				case NumberingStyle.LowercaseRoman:
					number = ToRoman(n).ToLowerInvariant();
					break;
				case NumberingStyle.UppercaseLetters:
					number = ToLetters(n);
					break;
				case NumberingStyle.LowercaseLetters:
					number = ToLetters(n).ToLowerInvariant();
					break;
				default:
					number = string.Empty;
					break;
			}
			return (Prefix ?? string.Empty) + number;
		}

		private static string ToRoman(int n)
		{
			var values = new[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
			var digits = new[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			var sb = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				for (; n >= values[i]; n -= values[i])
					sb.Append(digits[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// A to Z, then AA to ZZ, then AAA and so on.
		/// </summary>
		private static string ToLetters(int n)
		{
			if (n < 1)
				return string.Empty;
			return new string((char)('A' + (n - 1) % 26), (n - 1) / 26 + 1);
		}
	}
}
