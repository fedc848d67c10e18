using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// A printed page of a pivot report: a header and a footer of three texts each (left, centre, right), optional
    /// separator lines, and the page's content between them.
    /// </summary>
    public class PrintPageTemplate : ContentControl
    {
        /// <summary>
        /// Indices 0–2 are the header's left, centre and right texts, and 3–5 are the footer's. Bar
        /// fills them.
        /// </summary>
        readonly TextBlock[] _texts = new TextBlock[6];
        /// <summary>
        /// Each separator is a border round its bar: the header's bottom edge and the footer's top
        /// edge.
        /// </summary>
        readonly Border _headerSeparator = new Border { BorderBrush = Brushes.Black, BorderThickness = new Thickness(0, 0, 0, 1) };
        readonly Border _footerSeparator = new Border { BorderBrush = Brushes.Black, BorderThickness = new Thickness(0, 1, 0, 0) };
        readonly ContentPresenter _content = new ContentPresenter();

        public PrintPageTemplate()
        {
            // The content must be added last, because with LastChildFill it takes the room left
            // between the docked bars.
            var root = new DockPanel { LastChildFill = true };
            _headerSeparator.Child = Bar(0);
            _footerSeparator.Child = Bar(3);
            DockPanel.SetDock(_headerSeparator, Dock.Top);
            DockPanel.SetDock(_footerSeparator, Dock.Bottom);
            root.Children.Add(_headerSeparator);
            root.Children.Add(_footerSeparator);
            root.Children.Add(_content);
            // The tree is a direct visual child, not a template, so VisualChildrenCount and
            // GetVisualChild must expose it.
            AddVisualChild(root);
            _root = root;
        }

        readonly DockPanel _root;

        System.Windows.Controls.Grid Bar(int first)
        {
            var grid = new System.Windows.Controls.Grid();
            for (int i = 0; i < 3; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // Left, Center and Right are 0, 1 and 2, so the column index gives the alignment.
                _texts[first + i] = new TextBlock { HorizontalAlignment = (HorizontalAlignment)i, Margin = new Thickness(0, 2, 0, 2) };
                System.Windows.Controls.Grid.SetColumn(_texts[first + i], i);
                grid.Children.Add(_texts[first + i]);
            }
            return grid;
        }

        public string HeaderLeft { get { return _texts[0].Text; } set { _texts[0].Text = value; } }
        public string HeaderCenter { get { return _texts[1].Text; } set { _texts[1].Text = value; } }
        public string HeaderRight { get { return _texts[2].Text; } set { _texts[2].Text = value; } }
        public string FooterLeft { get { return _texts[3].Text; } set { _texts[3].Text = value; } }
        public string FooterCenter { get { return _texts[4].Text; } set { _texts[4].Text = value; } }
        public string FooterRight { get { return _texts[5].Text; } set { _texts[5].Text = value; } }

        public bool ShowHeaderSeparator
        {
            get { return _headerSeparator.BorderThickness.Bottom > 0; }
            set { _headerSeparator.BorderThickness = new Thickness(0, 0, 0, value ? 1 : 0); }
        }

        public bool ShowFooterSeparator
        {
            get { return _footerSeparator.BorderThickness.Top > 0; }
            set { _footerSeparator.BorderThickness = new Thickness(0, value ? 1 : 0, 0, 0); }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // With no template, content shows only through this presenter.
            _content.Content = newContent;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Padding is taken off and clamped at zero. The page always reports the full
            // constraint as its size.
            var inner = new Size(System.Math.Max(0, constraint.Width - Padding.Left - Padding.Right), System.Math.Max(0, constraint.Height - Padding.Top - Padding.Bottom));
            _root.Measure(inner);
            return constraint;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _root.Arrange(new Rect(Padding.Left, Padding.Top, System.Math.Max(0, arrangeBounds.Width - Padding.Left - Padding.Right), System.Math.Max(0, arrangeBounds.Height - Padding.Top - Padding.Bottom)));
            return arrangeBounds;
        }
    }
}
