using System;
using System.Collections.Generic;
using C1.WPF.DataPager;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>036: the pager's bar for PAGES pages at page CURRENT (1-based; 50 and 11 by default), as C1DataPager.UpdateButtons lays it out.</summary>
        [Part("DataPager")]
        private static int DataPager(string[] args)
        {
            // Arguments are 1-based and PageWindow is 0-based, so page 11 becomes index 10.
            // int.Parse throws on text that is not a number.
            int pages = args.Length > 0 ? int.Parse(args[0]) : 50, current = (args.Length > 1 ? int.Parse(args[1]) : 11) - 1;
            int beg, end;
            bool gap1, gap2;
            // beg and end are 0-based indexes. gap1 and gap2 say whether page 1 and the last page
            // lie outside that range.
            PageWindow.Get(pages, current, 9, out beg, out end, out gap1, out gap2);
            var bar = new List<string> { "<" };
            if (gap1) bar.AddRange(new[] { "1", "..." });
            // Adds 1 back for display; the current page is shown in brackets.
            for (int i = beg; i <= end; i++) bar.Add(i == current ? "[" + (i + 1) + "]" : (i + 1).ToString());
            if (gap2) bar.AddRange(new[] { "...", pages.ToString() });
            bar.Add(">");
            Console.WriteLine(string.Join(" ", bar));
            // Previous and Next take and return 0-based indexes, hence the +1.
            Console.WriteLine("previous: page {0}, next: page {1}", PageWindow.Previous(current) + 1, PageWindow.Next(pages, current) + 1);
            return 0;
        }
    }
}
