using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// The document's page label ranges (the PageLabels number tree), keyed by first page index.
	/// </summary>
	internal class PageLabelingRanges
	{
		public SortedDictionary<int, PageLabelingRange> Items { get; } = new SortedDictionary<int, PageLabelingRange>();

		public void Clear()
		{
			Items.Clear();
		}

		internal void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			Items.Clear();
			PdfNumberTree<PageLabelingRange>.ReadNumberTree(pdh, (pageIndex, pah, i) =>
			{
				if (!pah.TryGetDict(i, out var label))
					return;
				NumberingStyle style;
				switch (label.GetName("S", null))
				{
					case "D": style = NumberingStyle.DecimalArabic; break;
					case "R": style = NumberingStyle.UppercaseRoman; break;
					case "r": style = NumberingStyle.LowercaseRoman; break;
					case "A": style = NumberingStyle.UppercaseLetters; break;
					case "a": style = NumberingStyle.LowercaseLetters; break;
					case null: style = NumberingStyle.Unset; break;
					default: style = NumberingStyle.Unknown; break;
				}
				Items[pageIndex] = new PageLabelingRange(pageIndex, style, label.GetString("P", (string)null), label.GetInt("St", 1));
			});
		}

		/// <summary>
		/// The range that covers the page, or null before the first range.
		/// </summary>
		public PageLabelingRange GetRange(int pageIndex)
		{
			PageLabelingRange res = null;
			foreach (var kv in Items)
			{
				if (kv.Key > pageIndex)
					break;
				res = kv.Value;
			}
			return res;
		}
	}
}
