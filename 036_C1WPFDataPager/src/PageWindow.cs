using System;

namespace C1.WPF.DataPager
{
    /// <summary>
    /// The page arithmetic of <see cref="C1DataPager"/>: which page numbers its bar shows and where
    /// its previous and next buttons go.
    /// </summary>
    internal static class PageWindow
    {
        /// <summary>
        /// The window holds <paramref name="slots"/> slots in total. When a gap exists, the first or
        /// last page and an ellipsis take two of them, so the run of numbered pages
        /// (<paramref name="beg"/> to <paramref name="end"/>) shrinks by two on that side.
        /// </summary>
        internal static void Get(int pagesCount, int currentPage, int slots, out int beg, out int end, out bool hasGap1, out bool hasGap2)
        {
            beg = Math.Max(0, currentPage - slots / 2);
            end = Math.Min(pagesCount - 1, beg + slots - 1);
            // Near the last page, this pulls beg back so the window still fills all slots. For
            // example, with 50 pages and current page 48, beg goes from 44 to 41.
            beg = Math.Min(Math.Max(0, end - slots + 1), beg);
            hasGap1 = false;
            hasGap2 = false;
            // Worked example: 50 pages, current 10. The window is 6..14, then narrows to 8..12.
            // The bar shows 1, an ellipsis to index 7, 9–13, an ellipsis to index 13, and 50. With
            // 0 pages, end is -1, so no number buttons are added.
            if (beg > 0)
            {
                hasGap1 = true;
                beg += 2;
            }
            if (end < pagesCount - 1)
            {
                hasGap2 = true;
                end -= 2;
            }
        }

        /// <summary>
        /// Math.Max keeps page 0 from going to -1.
        /// </summary>
        internal static int Previous(int currentPage)
        {
            return Math.Max(0, currentPage - 1);
        }

        /// <summary>
        /// Math.Min keeps the last page from going past the end, and Math.Max keeps an empty source at page 0.
        /// </summary>
        internal static int Next(int pagesCount, int currentPage)
        {
            return Math.Max(0, Math.Min(pagesCount - 1, currentPage + 1));
        }
    }
}
