/*
 * Keeps a row of page-navigation buttons in the template's "Root" panel in step with the paged
 * Source collection. The row is rebuilt from scratch whenever Source is replaced, its contents
 * change, a style or icon property changes, or the template is applied. Nothing is built until
 * OnApplyTemplate has found Root and a Source is set. Every button click goes through MoveToPage,
 * which disables the control until the asynchronous page move finishes.
 */
using C1.DataCollection;
using C1.Util.Licensing;
using C1.WPF.Core;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.DataPager
{
    /// <summary>
    /// Tells WPF tooling that styles assigned to ButtonStyle target DataPagerButton.
    /// </summary>
    [StyleTypedProperty(Property = "ButtonStyle", StyleTargetType = typeof(DataPagerButton))]
    public class C1DataPager : Control, IDependencyObject
    {
        #region Dependency Properties

        /// <summary>
        /// Gets or sets data colletion.
        /// </summary>
        public IDataCollection<object> Source
        {
            get { return (IDataCollection<object>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        /// <summary>
        /// Identifies the Source dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyPropertyEx.Register<C1DataPager, IDataCollection<object>>(
                nameof(Source),
                null,
                null,
                (s, o, n) => s.OnSourceChanged(o, n));

        /// <summary>
        /// Gets or sets button style.
        /// </summary>
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }
        /// <summary>
        /// Identifies the ButtonStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyPropertyEx.Register<C1DataPager, Style>(
                nameof(ButtonStyle),
                null,
                null,
                (s, o, n) => s.UpdateButtons());

        /// <summary>
        /// Static initializers run in textual order, so this field is already null when
        /// CurrentButtonStyleProperty registers it as the default; a null Style lets the button's
        /// implicit theme style apply.
        /// </summary>
        static Style DEFAULT_CURRENT_BUTTON_STYLE = null;
        /// <summary>
        /// Gets or sets current button style.
        /// </summary>
        public Style CurrentButtonStyle
        {
            get { return (Style)GetValue(CurrentButtonStyleProperty); }
            set { SetValue(CurrentButtonStyleProperty, value); }
        }
        /// <summary>
        /// Identifies the CurrentButtonStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentButtonStyleProperty =
            DependencyPropertyEx.Register<C1DataPager, Style>(
                nameof(CurrentButtonStyle),
                DEFAULT_CURRENT_BUTTON_STYLE,
                null,
                (s, o, n) => s.UpdateButtons());

        /// <summary>
        /// Gets or sets theprevious icon.
        /// </summary>
        public C1IconTemplate PrevIconTemplate
        {
            get { return (C1IconTemplate)GetValue(PrevIconTemplateProperty); }
            set { SetValue(PrevIconTemplateProperty, value); }
        }
        /// <summary>
        /// Identifies the PrevIconTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty PrevIconTemplateProperty =
            DependencyPropertyEx.Register<C1DataPager, C1IconTemplate>(
                nameof(PrevIconTemplate),
                C1IconTemplate.ChevronLeft,
                null,
                (s, o, n) => s.UpdateButtons());

        /// <summary>
        /// Gets or sets the next icon.
        /// </summary>
        public C1IconTemplate NextIconTemplate
        {
            get { return (C1IconTemplate)GetValue(NextIconTemplateProperty); }
            set { SetValue(NextIconTemplateProperty, value); }
        }
        /// <summary>
        /// Identifies the NextIconTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty NextIconTemplateProperty =
            DependencyPropertyEx.Register<C1DataPager, C1IconTemplate>(
                nameof(NextIconTemplate),
                C1IconTemplate.ChevronRight,
                null,
                (s, o, n) => s.UpdateButtons());
        #endregion

        //--------------------------------------------------------------------------
        #region ** fields

        const int IconSize = 14;

        /// <summary>
        /// Stays null until OnApplyTemplate finds the template part, and UpdateButtons does nothing
        /// while it is null.
        /// </summary>
        Panel Root;

        #endregion

        //--------------------------------------------------------------------------
        #region ** ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1DataPager"/> class.
        /// </summary>
        public C1DataPager()
        {
            // Makes WPF look up the theme style keyed by this type, which supplies the template
            // containing "Root".
            DefaultStyleKey = typeof(C1DataPager);

            LicenseHelper.Validate(typeof(C1DataPager), this);
        }

        #endregion

        #region ** methods

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so only
        /// the current Source triggers rebuilds and the old one no longer calls into this pager.
        /// </summary>
        void OnSourceChanged(IDataCollection<object> o, IDataCollection<object> n)
        {
            if(o != null)
            {
                o.CollectionChanged -= OnCollectionChanged;
            }
            UpdateButtons();
            if (n != null)
            {
                n.CollectionChanged += OnCollectionChanged;
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Clears Root and adds, in order: previous, optional first page plus ellipsis, the window
        /// beg..end, optional ellipsis plus last page, and next. Page indexes are zero-based;
        /// labels show index + 1.
        /// </summary>
        void UpdateButtons()
        {
            if(Root == null || Source == null)
            {
                return;
            }
            Root.ClearChildren();

            C1Icon prev = PrevIconTemplate.CreateIcon();
            prev.Width = prev.Height = IconSize;
            // Built with CreateButton rather than CreatePageNumberButton, so it has no Tag and no
            // OnButtonClicked handler; its own handler below computes the target.
            DataPagerButton btn = CreateButton(false);
            btn.Content = prev;
            int pagesCount = Source.GetPagesCount();
            int currentPage = Source.GetCurrentPage();
            // The target page is read again at click time rather than taken from currentPage, so a
            // click on a bar that has not been rebuilt yet still moves one page from the real
            // position.
            btn.Click += async (s, e) =>
            {
                await MoveToPage(PageWindow.Previous(Source.GetCurrentPage()));
            };
            Root.AddChild(btn);

            // The window holds nine slots in total.
            int pageNumbersToShow = 9;
            int beg, end;
            bool hasGap1, hasGap2;
            // The loop below uses beg..end as an inclusive range of zero-based page indexes. The
            // two flags decide whether the first-page and last-page buttons and their ellipses are
            // added.
            PageWindow.Get(pagesCount, currentPage, pageNumbersToShow, out beg, out end, out hasGap1, out hasGap2);
            if (hasGap1)
            {
                // The first page has index 0 and is labelled "1".
                btn = CreatePageNumberButton(0, false);
                Root.AddChild(btn);
                var threeDots = C1IconTemplate.ThreeDotsHorizontal.CreateIcon();
                threeDots.Width = threeDots.Height = IconSize;
                // The ellipsis jumps to the page just before the window; for example, with beg = 5
                // it targets index 4, which is shown as page 5.
                btn = CreatePageNumberButton(beg - 1, false, threeDots);
                Root.AddChild(btn);
            }
            for (int i = beg; i <= end; i++)
            {
                // Only buttons inside the window can receive CurrentButtonStyle; the first and
                // last page buttons are always created with isCurrent false.
                btn = CreatePageNumberButton(i, i == currentPage);
                Root.AddChild(btn);
            }
            if (hasGap2)
            {
                var threeDots = C1IconTemplate.ThreeDotsHorizontal.CreateIcon();
                threeDots.Width = threeDots.Height = IconSize;
                // The ellipsis jumps to the page just after the window.
                btn = CreatePageNumberButton(end + 1, false, threeDots);
                Root.AddChild(btn);
                // For 20 pages, this targets index 19, labelled "20".
                btn = CreatePageNumberButton(pagesCount - 1, false);
                Root.AddChild(btn);
            }

            C1Icon next = NextIconTemplate.CreateIcon();
            next.Width = next.Height = IconSize;
            btn = CreateButton(false);
            btn.Content = next;
            btn.Click += async (s, e) =>
            {
                // Page count and current page are read when the button is clicked, for the same
                // reason as the previous button.
                await MoveToPage(PageWindow.Next(Source.GetPagesCount(), Source.GetCurrentPage()));
            };
            Root.AddChild(btn);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs after the base call, so GetTemplateChild can see the newly applied template's
            // parts.
            InitializeUI();
        }

        void InitializeUI()
        {
            // In the designer, setting Source here runs OnSourceChanged and UpdateButtons, which
            // returns early because Root is not yet assigned. The rebuild at the end of this
            // method then builds the buttons.
            if (ViewEx.IsDesignTime(this))
            {
                LoadDesignTimeData();
            }
            Root = GetTemplateChild("Root") as Panel;

            UpdateButtons();
        }

        void LoadDesignTimeData()
        {
            // Provides the designer with 100 integer items to page through.
            Source = new C1PagedDataCollection<object>(Enumerable.Range(0, 100));
        }

        DataPagerButton CreateButton(bool isCurrent)
        {
            // isCurrent chooses between the two styles; all other properties are set by callers.
            return new DataPagerButton() { Style = isCurrent ? CurrentButtonStyle : ButtonStyle };
        }

        DataPagerButton CreatePageNumberButton(int index, bool isCurrent)
        {
            // Converts the zero-based index to a one-based label, so index 0 shows "1".
            return CreatePageNumberButton(index, isCurrent, (index + 1).ToString());
        }

        DataPagerButton CreatePageNumberButton(int index, bool isCurrent, object content)
        {
            var btn = CreateButton(isCurrent);
            btn.Content = content;
            // Stores the zero-based target page, which OnButtonClicked reads back.
            btn.Tag = index;
            btn.Click += OnButtonClicked;
            return btn;
        }

        private async void OnButtonClicked(object sender, RoutedEventArgs e)
        {
            // Only buttons from CreatePageNumberButton use this handler, so Tag always holds the
            // int set there.
            int idx = (int)(sender as Button).Tag;
            await MoveToPage(idx);
        }

        private async Task MoveToPage(int pageIndex)
        {
            try
            {
                // Disabling the whole control blocks further clicks while a move is pending. The
                // finally block re-enables it even if MoveToPageAsync throws.
                IsEnabled = false;
                // Passing CancellationToken.None means a move started here cannot be cancelled by
                // this control.
                await Source.MoveToPageAsync(pageIndex, CancellationToken.None);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        #endregion
    }
}
