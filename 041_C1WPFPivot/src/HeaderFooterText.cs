using System;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// The header and footer tokens of a printed report: &amp;[Page], &amp;[PageCount], &amp;[Date], &amp;[Time] and &amp;[ViewTitle].
    /// </summary>
    internal static class HeaderFooterText
    {
        /// <summary>
        /// Null or empty text is returned unchanged. Replacement is case-sensitive, and unknown
        /// tokens stay as typed.
        /// </summary>
        internal static string Replace(string content, int currentPage, int pageCount, string viewTitle)
        {
            string value = content;
            if (!string.IsNullOrEmpty(value))
            {
                // currentPage is zero-based, so the first page prints as 1.
                value = value.Replace("&[Page]", (currentPage + 1).ToString());
                // Date and time are read on every call, so pages can differ if printing crosses a
                // minute or midnight.
                value = value.Replace("&[Date]", DateTime.Today.ToShortDateString());
                value = value.Replace("&[Time]", DateTime.Now.ToShortTimeString());
                // Without a title (no panel), &[ViewTitle] is left in the text as typed.
                if (viewTitle != null)
                {
                    value = value.Replace("&[ViewTitle]", viewTitle);
                }
                // Counts pages across all included sections, not per section.
                value = value.Replace("&[PageCount]", pageCount.ToString());
            }
            return value;
        }
    }
}
