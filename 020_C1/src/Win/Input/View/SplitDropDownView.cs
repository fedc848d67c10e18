/*
 * Hosts the drop-down list of a split button. A scrollable stack panel with previous and next
 * scroll buttons wraps a column panel, whose children are the item views. ApplyStyle builds the
 * item and icon state styles from SplitButtonStyles. GetActualStyle and UpdateStyle then pick and
 * copy those styles for each item element from its enabled, pressed, dropped-down and hot state,
 * and for each icon panel from its item's Checked flag. SelectedItem scrolls an item into view and
 * marks it for the panel's next layout, while item views read ForbidMouseEnterTime to ignore
 * mouse-enter briefly.
 */
using C1.Framework;
using System.Drawing;
using C1.Win.Input.DropDownForm;
using DockStyle = System.Windows.Forms.DockStyle;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    internal class SplitDropDownView : InputPanel, ISplitButtonDropDownView
    {
        private readonly RowPanel _arrowPrev;
        private readonly RowPanel _arrowNext;

        public SplitDropDownView(IDropDownOwner owner)
        {
            StackPanel = new SplitScrollablePanel(owner)
            {
                ForceScrollButtons = false,
                ScrollStep = 5,
                ScrollDelay = 200,
                ScrollInterval = 50,
                ScrollDelayHover=200
            };

            ItemPanel = new ColumnPanel();

            _arrowPrev = new RowPanel();
            _arrowNext = new RowPanel();

            // Each scroll button's default children are replaced by one empty row panel held in a
            // field.
            StackPanel.ButtonPrevious.Children.Clear();
            StackPanel.ButtonPrevious.Children.Add(_arrowPrev);
            StackPanel.ButtonNext.Children.Clear();
            StackPanel.ButtonNext.Children.Add(_arrowNext);

            AddChild(StackPanel, DockStyle.Fill);
            // ItemPanel becomes the scrolled content, and Items exposes its children list
            // directly.
            StackPanel.ContentElement = ItemPanel;
        }

        /// <summary>
        /// For Item the order is: disabled first, then pressed or dropped-down, then hot, else
        /// ItemDefault; in the pressed case the hot variant is chosen by this panel's hot flag, not
        /// the item's. For IconPanel, IconChecked applies when the enclosing item is checked.
        /// </summary>
        protected override Framework.Style GetActualStyle(string name, Element targetElement)
        {
            if (name == "Item")
            {
                var item = targetElement as ISplitButtonItemView;
                var style = GetStyle("ItemDefault");
                if (!targetElement.IsEnabled)
                {
                    style = GetStyle("ItemDisabled");
                }
                else if (targetElement.IsPressed || item.DroppedDown)
                {
                    style = GetStyle(IsHot ? "ItemHotPressed" : "ItemPressed");
                }
                else if (targetElement.IsHot)
                {
                    style = GetStyle("ItemHot");
                }

                return style;
            }

            if (name == "IconPanel")
            {
                var item = (ISplitButtonItemView)targetElement.GetParentOfType(typeof(ISplitButtonItemView));
                var style = GetStyle("IconDefault");
                if (item.Checked)
                {
                    style = GetStyle("IconChecked");
                }

                return style;
            }

            // Other names get null; UpdateStyle only calls this for the two names handled above.
            return null;
        }

        public void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
        {
            // The cast requires SplitButtonStyles; only the panel style is scaled to the given
            // dpi, while the item and icon styles are left unscaled.
            var stl = style as Styles.SplitButtonStyles;
            if (Style == null)
            {
                Style = new Framework.Style();
            }

            stl.DropDown.ApplyToStyle(Style);
            Style.Font = stl.Font;
            ScaleToDPI(Style, dpi);

            stl.Item.Default.ApplyToStyle(CreateStyle("ItemDefault"));
            stl.Item.Hot.ApplyToStyle(CreateStyle("ItemHot"));
            stl.Item.Pressed.ApplyToStyle(CreateStyle("ItemPressed"));
            stl.Item.HotPressed.ApplyToStyle(CreateStyle("ItemHotPressed"));
            stl.Item.Disabled.ApplyToStyle(CreateStyle("ItemDisabled"));

            CreateStyle("IconDefault");

            var iconChecked = CreateStyle("IconChecked");
            stl.Item.Icon.ApplyToStyle(iconChecked);
            // Checked icons get a 1-pixel border around the icon panel.
            iconChecked.Border = 1;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name == "Item" || ds.Name == "IconPanel")
            {
                var osStyle = GetActualStyle(ds.Name, targetElement);

                ds.BackBrushProvider = osStyle.BackBrushProvider;
                ds.Border = osStyle.Border;
                ds.BorderBrush = osStyle.BorderBrush;
                ds.ForeColor = osStyle.ForeColor;
                return true;
            }

            return base.UpdateStyle(ds, targetElement);
        }

        public ElementList Items => ItemPanel.Children;

        public int MinHeight { get; set; }

        public int MaxHeight { get; set; }

        public SplitScrollablePanel StackPanel { get; }

        public ScrollablePanel ScrollablePanel => StackPanel.ScrollablePanel;

        public ColumnPanel ItemPanel { get; }

        /// <summary>
        /// Tick value that item views compare with DateTime.UtcNow.Ticks; a mouse-enter within 150
        /// ms of it is ignored.
        /// </summary>
        public long ForbidMouseEnterTime { get; set; }

        public Element GetElement()
        {
            return this;
        }

        /// <summary>
        /// Scrolls first, then records the item so the next Layout can shift the scroll position if
        /// the scroll buttons appear.
        /// </summary>
        public void SelectedItem(Element item)
        {
            ScrollablePanel.ScrollIntoView(item);
            StackPanel.SetHotElement(item);
        }

        #region ISplitButtonDropDownView

        Framework.Style ISplitButtonDropDownView.Style => Style;

        bool ISplitButtonDropDownView.RightToLeft
        {
            get { return RightToLeft; }
            set { RightToLeft = value; }
        }
        #endregion ISplitButtonDropDownView
    }
}
