using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Represents a page paginator implementation for FlexPivot pages.
    /// </summary>
    class PivotPagePaginator : DocumentPaginator
    {
        /// <summary>
        /// Holds the caller's list itself, so the paginator and the manager share the same page
        /// objects.
        /// </summary>
        private Size _pageSize;
        private List<PrintPageTemplate> _pages;

        /// <summary>
        /// Initializes a new instance of the PivotPagePaginator class.
        /// </summary>
        /// <param name="pageSize">The size of page.</param>
        /// <param name="pages">The list of pages from which to create.</param>
        public PivotPagePaginator(Size pageSize, List<PrintPageTemplate> pages)
        {
            _pageSize = pageSize;
            _pages = pages;
        }

        /// <summary>
        /// Gets a page at a particular index.
        /// </summary>
        /// <param name="pageNumber">The zero-based page number of the document page that is needed.</param>
        /// <returns>The <see cref="DocumentPage"/> that is constructed for page specified by pageNumber.</returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is zero-based. An index outside the list throws from the List indexer.
            PrintPageTemplate page = _pages[pageNumber];

            // Each page is laid out at the full printable size. The template's own Margin and
            // Padding place the content inside it.
            page.UpdateLayout();
            page.Arrange(new Rect(0, 0, _pageSize.Width, _pageSize.Height));

            return new DocumentPage(page);
        }

        /// <summary>
        /// Gets the number of pages in the document.
        /// </summary>
        public override int PageCount { get { return _pages.Count; } }

        /// <summary>
        /// Gets the object that provides pages for pagination.
        /// </summary>
        public override IDocumentPaginatorSource Source { get { return null; } }

        /// <summary>
        /// Gets the pagination content height and width; setting it is not supported.
        /// </summary>
        public override Size PageSize { get { return _pageSize; } set { throw new NotSupportedException(); } }

        /// <summary>
        /// Gets a value indicating whether the calculated lengths so far are the total of the document.
        /// </summary>
        public override bool IsPageCountValid { get { return true; } }
    }
}
