/*
 * Prints a FlexPivot report as one sequence of pages in a fixed order: pivot grid pages, then a
 * single chart page, then raw data grid pages. Print stores its inputs in fields, widens the
 * report margin, shows a PrintDialog, and only on confirmation builds PrintPageTemplate pages from
 * the grids' page images and a canvas copy of the chart. After all pages exist, SetHeader fills
 * each page's header and footer through GetHeaderFooter, which reads the shared page counter and
 * page total. A PivotPagePaginator then sends the list to the printer, and the grids' page images
 * are disposed even if printing fails.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Documents;
using C1.WPF.Core;

using System.IO.Packaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Provides methods for printing <see cref="FlexPivotPage"/> the report.
    /// </summary>
    public class PivotPrintManager
    {
        /// <summary>
        /// These fields carry the state of the current Print call to the private helpers. Each call
        /// overwrites them, so one instance should not run two prints at once.
        /// </summary>
        private ReportOptions _reportOptions;
        private List<PrintPageTemplate> _pages;
        private FlexPivotPanel _flexPivotPanel;
        private FlexPivotGrid _flexPivotGrid;
        private FlexPivotChart _flexPivotChart;
        private C1.WPF.Grid.FlexGrid _rawDataGrid;
        /// <summary>
        /// Index of the page whose header is being filled. GetHeaderFooter reads it, so it must be
        /// advanced in step with SetHeader.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// The report margin widened by 15 on the left and right and 45 on the top and bottom.
        /// </summary>
        private Thickness _margin;

        /// <summary>
        /// Print the FlexPivotGrid, FlexPivotChart, and the raw data contained in the <see cref="FlexPivotPage"/>.
        /// </summary>
        /// <param name="flexPivotPage">The <see cref="FlexPivotPage"/> control to print.</param>
        /// <param name="reportOptions">The report options used to generate the print preview and print.</param>
        public void Print(FlexPivotPage flexPivotPage, ReportOptions reportOptions)
        {
            // Forwards the page's panel, grid, chart and raw data grid to the full overload.
            this.Print(flexPivotPage.FlexPivotPanel, reportOptions, flexPivotPage.FlexPivotGrid, flexPivotPage.FlexPivotChart, flexPivotPage.RawDataGrid);
        }

        /// <summary>
        /// Print the FlexPivotGrid, FlexPivotChart, and the raw data.
        /// </summary>
        /// <param name="flexPivotPanel">The <see cref="FlexPivotPanel"/> control to print.</param>
        /// <param name="reportOptions">The report options used to generate the print preview and print.</param>
        /// <param name="flexPivotGrid">The <see cref="FlexPivotGrid"/> control to print.</param>
        /// <param name="flexPivotChart">The <see cref="FlexPivotChart"/> control to print.</param>
        /// <param name="rawDataGrid">The <see cref="C1.WPF.Grid.FlexGrid"/> control to print.</param>
        public void Print(FlexPivotPanel flexPivotPanel, ReportOptions reportOptions,
            FlexPivotGrid flexPivotGrid = null, FlexPivotChart flexPivotChart = null, C1.WPF.Grid.FlexGrid rawDataGrid = null)
        {
            // Worked example: a report margin of 20 on every side gives a thickness of 35, 65, 35,
            // 65.
            _margin = new Thickness(reportOptions.Margin.Left + 15, reportOptions.Margin.Top + 45,
                    reportOptions.Margin.Right + 15, reportOptions.Margin.Bottom + 45);

            this._flexPivotPanel = flexPivotPanel;
            this._reportOptions = reportOptions;
            this._flexPivotGrid = flexPivotGrid;
            this._flexPivotChart = flexPivotChart;
            this._rawDataGrid = rawDataGrid;

            PrintDialog printDialog = new PrintDialog();
            // ShowDialog returns a nullable bool. Only an explicit true continues; cancelling or
            // closing the dialog returns without building or printing anything.
            bool? result = printDialog.ShowDialog();

            if (result.HasValue && result.Value)
            {
                try
                {
                    // Every page, and the grid and chart image sizes, are derived from the
                    // printer's printable area.
                    Size printSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

                    // Pages are rebuilt on every confirmed dialog of this instance. The section
                    // order (grid, chart, raw data) fixes the page numbers.
                    _pages = null;
                    if (_pages == null)
                    {
                        // The counter restarts at zero, so the first page's header text is built
                        // with a page value of 0.
                        _currentPage = 0;
                        _pages = new List<PrintPageTemplate>();
                        if (_reportOptions.IncludeGrid)
                        {
                            _pages.AddRange(this.GetGridPageImages(printSize, false));
                        }
                        if (_reportOptions.IncludeChart)
                        {
                            // The chart section always adds exactly one page, whatever the size of
                            // the chart.
                            _pages.Add(this.GetChartPageImages(printSize));
                        }
                        if (_reportOptions.IncludeRawData)
                        {
                            _pages.AddRange(this.GetGridPageImages(printSize, true));
                        }
                    }

                    foreach (PrintPageTemplate template in _pages)
                    {
                        // SetHeader runs before the increment, so page k is filled with
                        // _currentPage equal to k. Because it runs only after all sections are
                        // added, _pages.Count is already the final total.
                        this.SetHeader(template);
                        _currentPage++;
                    }
                    // When every section is switched off or produces no images, nothing is sent to
                    // the printer.
                    if (_pages.Count != 0)
                    {
                        DocumentPaginator paginator = new PivotPagePaginator(printSize, _pages);
                        printDialog.PrintDocument(paginator, "FlexPivot");
                    }
                }
                finally
                {
                    // The null-conditional calls allow for the optional grids, and the finally
                    // block releases the images even when building or printing the pages throws.
                    _flexPivotGrid?.DisposePageImages();
                    _rawDataGrid?.DisposePageImages();
                }
            }
        }

        private List<PrintPageTemplate> GetGridPageImages(Size pageSize, bool isRawDataGrid)
        {
            Size gridSize = pageSize;
            // Worked example: printable 816 by 1056, margin 35, 65, 35, 65 and padding 10 on each
            // side give a content area of 816 − 90 = 726 by 1056 − 150 = 906.
            gridSize.Width = gridSize.Width - (_margin.Left + _margin.Right + _reportOptions.Padding.Left + _reportOptions.Padding.Right);
            gridSize.Height = gridSize.Height - (_margin.Top + _margin.Bottom + _reportOptions.Padding.Top + _reportOptions.Padding.Bottom);
            List<PrintPageTemplate> pages = new List<PrintPageTemplate>();
            if (isRawDataGrid && _rawDataGrid != null)
            {
                // The raw data grid is laid out and arranged to the full page size before its page
                // images are requested.
                _rawDataGrid.UpdateLayout();
                _rawDataGrid.Arrange(new Rect(0, 0, pageSize.Width, pageSize.Height));
            }
            // A grid that was not supplied yields an empty list, so its section adds no pages.
            IEnumerable<FrameworkElement> pageImages = isRawDataGrid ? (_rawDataGrid == null ? new List<FrameworkElement>() : _rawDataGrid.GetPageImages(_reportOptions.RawDataScale, gridSize, 100))
                                                                    : (_flexPivotGrid == null ? new List<FrameworkElement>() : _flexPivotGrid.GetPageImages(_reportOptions.GridScale, gridSize, 100));
            foreach (FrameworkElement frameworkElement in pageImages)
            {
                PrintPageTemplate last = new PrintPageTemplate();
                new Border().Child = last;
                last.Margin = this._margin;
                // Each page keeps the widened margin and takes its padding directly from the
                // report options, matching the amounts subtracted from gridSize.
                last.Padding = _reportOptions.Padding;
                last.Content = frameworkElement;
                pages.Add(last);
            }
            return pages;
        }

        private PrintPageTemplate GetChartPageImages(Size pageSize)
        {
            Size chartSize = pageSize;

            chartSize.Width = chartSize.Width - (_margin.Left + _margin.Right + _reportOptions.Padding.Left + _reportOptions.Padding.Right);
            chartSize.Height = chartSize.Height - (_margin.Top + _margin.Bottom + _reportOptions.Padding.Top + _reportOptions.Padding.Bottom);
            PrintPageTemplate template = new PrintPageTemplate();
            new Border().Child = template;
            template.Margin = this._margin;
            template.Padding = _reportOptions.Padding;
            // Uses the chart content area calculated above, which is the same size as the grid
            // pages.
            template.Content = GetChartPageImage(_flexPivotChart, chartSize);
            return template;
        }

        private void SetHeader(PrintPageTemplate pageTemplate)
        {
            // A null template is skipped, and it leaves no header text behind.
            if (pageTemplate != null)
            {
                pageTemplate.HeaderLeft = GetHeaderFooter(_reportOptions.HeaderLeft);
                pageTemplate.HeaderCenter = GetHeaderFooter(_reportOptions.HeaderCenter);
                pageTemplate.HeaderRight = GetHeaderFooter(_reportOptions.HeaderRight);
                pageTemplate.FooterLeft = GetHeaderFooter(_reportOptions.FooterLeft);
                pageTemplate.FooterCenter = GetHeaderFooter(_reportOptions.FooterCenter);
                pageTemplate.FooterRight = GetHeaderFooter(_reportOptions.FooterRight);
                pageTemplate.ShowFooterSeparator = _reportOptions.ShowFooterSeparator;
                // The separator flags are copied straight from the report options; only the six
                // text slots go through field replacement.
                pageTemplate.ShowHeaderSeparator = _reportOptions.ShowHeaderSeparator;
            }
        }

        private Canvas GetChartPageImage(FlexPivotChart chart, Size chartSize)
        {
            // If the chart's template has not been applied yet, it is applied now and the inner
            // chart is arranged to the content size so that it has a layout before it is copied.
            if (chart._elementChart == null)
            {
                chart.ApplyTemplate();
                chart._elementChart.Arrange(new Rect(0, 0, chartSize.Width, chartSize.Height));
            }
            // The chart is drawn onto a Canvas covering the content rectangle starting at 0,0, and
            // that canvas becomes the page content.
            return ChartPrintHelper.ChartToCanvas(chart, new Rect(0, 0, chartSize.Width, chartSize.Height));
        }

        private string GetHeaderFooter(string content)
        {
            // Passes the current page index, the page total and the panel engine's view title
            // (null when there is no panel) so that HeaderFooterText.Replace can fill in the page
            // fields.
            return HeaderFooterText.Replace(content, _currentPage, _pages.Count,
                this._flexPivotPanel != null ? _flexPivotPanel.FlexPivotEngine.GetViewTitle() : null);
        }
    }
}
