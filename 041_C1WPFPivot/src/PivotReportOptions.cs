using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// The document options dialog's content: the header/footer texts and the margins of a <see cref="ReportOptions"/>.
    /// The edits are written back to the options when the dialog closes.
    /// </summary>
    public class PivotReportOptions : ContentControl
    {
        public PivotReportOptions(ReportOptions options)
        {
            // The editors start from the current options, and nothing is written back while they
            // are shown.
            var header = new PivotHeaderOptions
            {
                HeaderLeft = options.HeaderLeft, HeaderCenter = options.HeaderCenter, HeaderRight = options.HeaderRight,
                FooterLeft = options.FooterLeft, FooterCenter = options.FooterCenter, FooterRight = options.FooterRight,
                ShowHeaderSeparator = options.ShowHeaderSeparator, ShowFooterSeparator = options.ShowFooterSeparator
            };
            // Margin and padding are split into single sides so each can be edited on its own.
            var margins = new PivotMarginOptions
            {
                TopMargin = options.Margin.Top, LeftMargin = options.Margin.Left, BottomMargin = options.Margin.Bottom, RightMargin = options.Margin.Right,
                TopPadding = options.Padding.Top, LeftPadding = options.Padding.Left, BottomPadding = options.Padding.Bottom, RightPadding = options.Padding.Right
            };
            var panel = new StackPanel();
            panel.Children.Add(header);
            panel.Children.Add(margins);
            Content = panel;
            // Every unload writes the edits back. No path here discards them, and unloading again
            // writes again.
            Unloaded += (s, e) =>
            {
                options.HeaderLeft = header.HeaderLeft;
                options.HeaderCenter = header.HeaderCenter;
                options.HeaderRight = header.HeaderRight;
                options.FooterLeft = header.FooterLeft;
                options.FooterCenter = header.FooterCenter;
                options.FooterRight = header.FooterRight;
                options.ShowHeaderSeparator = header.ShowHeaderSeparator;
                options.ShowFooterSeparator = header.ShowFooterSeparator;
                // Thickness takes left, top, right, bottom, not the top-first order of the
                // editor's properties.
                options.Margin = new Thickness(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                options.Padding = new Thickness(margins.LeftPadding, margins.TopPadding, margins.RightPadding, margins.BottomPadding);
            };
        }
    }
}
