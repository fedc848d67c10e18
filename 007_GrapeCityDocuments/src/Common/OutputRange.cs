using System.Collections.Generic;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// A set of 1-based page numbers: all pages, or a list of ranges.
	/// </summary>
	internal class OutputRange
	{
		/// <summary>
		/// An inclusive range of 1-based page numbers.
		/// </summary>
		public struct Range
		{
			public readonly int From;
			public readonly int To;

			public Range(int from, int to)
			{
				From = from;
				To = to;
			}
		}

		public static readonly OutputRange All = new OutputRange();

		private readonly Range[] _ranges;

		private OutputRange()
		{
			RangeType = OutputRangeType.All;
		}

		public OutputRange(Range[] ranges)
		{
			_ranges = ranges;
			RangeType = OutputRangeType.PageRange;
		}

		public OutputRangeType RangeType { get; }

		/// <summary>
		/// The page numbers of the range that lie between minPage and maxPage, in order.
		/// </summary>
		public IEnumerator<int> GetEnumerator(int minPage, int maxPage)
		{
			if (_ranges == null)
			{
				for (int p = minPage; p <= maxPage; p++)
					yield return p;
				yield break;
			}
			foreach (var r in _ranges)
			{
				for (int p = System.Math.Max(r.From, minPage); p <= System.Math.Min(r.To, maxPage); p++)
					yield return p;
			}
		}
	}
}
