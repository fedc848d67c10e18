/*
 * Draws one entry of a split button's drop-down list as a clickable element laid out in a one-row,
 * three-column grid: an icon cell, the text, and a right-arrow cell. The icon cell shows the
 * item's own icon if one is set, otherwise a check mark when Checked is true, and it is rebuilt
 * whenever either changes. State changes raise HotChanged only when the hot flag flips.
 * Mouse-enter is ignored for a short time around the containing drop-down's forbid time. Dispose
 * releases styles and children and drops the item reference.
 */
using System;
using C1.Framework;
using C1.Win.Input.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    internal class SplitButtonItemView : ButtonElement, ISplitButtonItemView, IDisposable
    {
        private readonly TextElement _textElement;
        private readonly StackPanel _iconPanel;
        private readonly StackPanel _iconCell;
        private readonly StackPanel _dropDownButton;
        private readonly GridPanel _gridPanel;
        private IconElement _dropDownIcon;
        private C1.Framework.C1Icon _icon;
        private bool _droppedDown;
        private bool _checked;
        /// <summary>
        /// Model item this view represents; returned by GetItem and set to null by Dispose.
        /// </summary>
        private ISplitButtonItem _item;

        public SplitButtonItemView(ISplitButtonItem item)
        {
            _item = item;
            // The style name Item is what the drop-down view matches when choosing default, hot,
            // pressed or disabled colors for this element.
            this.Style = new Framework.Style(this) { Name = "Item", Padding = new Thickness(0, 4) };

            _gridPanel = new GridPanel();
            _gridPanel.Rows.Add();
            _gridPanel.Columns.Add();
            // Fixed 22-pixel icon column; RescaleConstantsForDpi recomputes this same value, so
            // both places must change together.
            _gridPanel.Columns[0].Width = 22;

            _iconPanel = new StackPanel();
            // Named IconPanel so the drop-down view can switch it to the checked style when the
            // item is checked.
            _iconPanel.Style = new Framework.Style(_iconPanel) { Name = "IconPanel" };

            // Centering cell around the icon panel; its size sets the icon's square size in
            // LayoutChildren.
            _iconCell = new StackPanel
            {
                Style = new Framework.Style
                {
                    HorizontalAlignment = Alignment.Center,
                    VerticalAlignment = Alignment.Center
                }
            };
            _iconCell.Children.Add(_iconPanel);
            _gridPanel[0, 0].Element = _iconCell;

            _gridPanel.Columns.Add();
            _textElement = new TextElement();
            _gridPanel[0, 1].Element = _textElement;

            _gridPanel.Columns.Add();
            // Fixed 22-pixel arrow column, also recomputed in RescaleConstantsForDpi.
            _gridPanel.Columns[2].Width = 22;

            _dropDownButton = new StackPanel
            {
                Style = new Framework.Style
                {
                    HorizontalAlignment = Alignment.Center,
                    VerticalAlignment = Alignment.Center
                }
            };
            C1.Framework.C1PathIcon icon = Glyphs.ArrowRight;
            icon.Size = Consts.ArrowRight_GlyphSize;
            _dropDownIcon = IconElement.CreateElement(icon);
            _dropDownIcon.Style = new Framework.Style() { ImageAllowFlip = true };
            _dropDownButton.Children.Add(_dropDownIcon);
            _gridPanel[0, 2].Element = _dropDownButton;

            Children.Add(_gridPanel);

            // The arrow cell starts hidden and stays hidden until DropDownIsEmpty is set to false.
            DropDownIsEmpty = true;
        }

        /// <summary>
        /// Setting Icon to null goes through the property, so an image-list bitmap's source is
        /// disposed and the icon panel cleared before the item's own style is disposed last.
        /// </summary>
        public void Dispose()
        {
            _item = null;
            _iconCell?.Style.Dispose();
            _iconCell?.Children.Clear();
            _iconPanel?.Style.Dispose();
            _iconPanel?.Children.Clear();
            _dropDownIcon?.Style.Dispose();
            _dropDownButton?.Style.Dispose();
            _dropDownButton?.Children.Clear();
            Icon = null;
            Style?.Dispose();
        }

        public string Text
        {
            get
            {
                return _textElement.Text;
            }

            set
            {
                _textElement.Text = value;
            }
        }

        public C1.Framework.C1Icon Icon
        {
            get
            {
                return _icon;
            }

            set
            {
                // When the outgoing icon is a bitmap taken from an ImageList, its Source was
                // assigned by UpdateIcon, so that source is disposed before the icon is replaced.
                if (_icon != value)
                {
                    C1BitmapIcon bmp = _icon as C1BitmapIcon;
                    if (bmp != null && bmp.ImageList is ImageList)
                    {
                        bmp.Source.Dispose();
                    }

                    _icon = value;
                    UpdateIcon();
                }
            }
        }

        public bool Checked
        {
            get
            {
                return _checked;
            }

            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    UpdateIcon();
                }
            }
        }

        public bool DroppedDown
        {
            get
            {
                return _droppedDown;
            }

            set
            {
                if (_droppedDown != value)
                {
                    _droppedDown = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Backed by the arrow cell's visibility rather than a field, so the flag and what is shown
        /// cannot diverge.
        /// </summary>
        public bool DropDownIsEmpty
        {
            get
            {
                return !_dropDownButton.Visible;
            }

            set
            {
                _dropDownButton.Visible = !value;
            }
        }

        public ISplitButtonItem GetItem()
        {
            return _item;
        }

        public Element GetElement()
        {
            return this;
        }

        public event EventHandler HotChanged;
        private void OnHotChanged()
        {
            HotChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Recomputes padding and both column widths from the constructor's unscaled values
        /// (padding 0,4 and 22-pixel columns) for the new DPI, then lets the base rescale the rest.
        /// </summary>
        public override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            Style.Padding = ScaleToDPI(new Thickness(0, 4), deviceDpiNew);
            _gridPanel.Columns[0].Width = ScaleToDPI(22, deviceDpiNew);
            _gridPanel.Columns[2].Width = ScaleToDPI(22, deviceDpiNew);
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // Compares the hot flag before and after, so HotChanged fires only on real hot
            // transitions and not on other state changes such as pressed or enabled.
            bool newIsHot = IsHot;
            bool oldIsHot = (oldFlags & ElementFlags.Hot) == ElementFlags.Hot;
            if (newIsHot != oldIsHot)
            {
                OnHotChanged();
            }
        }

        public override void OnMouseEnter(EventArgs e)
        {
            // Ticks are 100 ns, so 1,500,000 ticks is 150 ms; a mouse-enter within 150 ms of the
            // drop-down's ForbidMouseEnterTime, before or after, is dropped and the base handler
            // never runs.
            if (GetParentOfType(typeof(ISplitButtonDropDownView)) is ISplitButtonDropDownView dropDown)
            {
                if (Math.Abs(DateTime.UtcNow.Ticks - dropDown.ForbidMouseEnterTime) < 1500000L)
                {
                    return;
                }
            }

            base.OnMouseEnter(e);
        }

        protected override void LayoutChildren(Graphics g)
        {
            // After the grid lays out, the first icon is sized to a square matching the cell's
            // shorter side; for example a 22×18 cell gives an 18×18 icon.
            base.LayoutChildren(g);
            if (_iconPanel.Children.Count > 0)
            {
                int size = Math.Min(_iconCell.Height, _iconCell.Width);
                _iconPanel.Children[0].Size = new Size(size, size);
            }
        }

        /// <summary>
        /// Rebuilds the icon panel from scratch: the item's own icon first, a check mark only when
        /// there is no icon and Checked is true, otherwise the panel stays empty.
        /// </summary>
        private void UpdateIcon()
        {
            _iconPanel.ClearChildren();
            if (_icon != null)
            {
                C1BitmapIcon bmp = _icon as C1BitmapIcon;
                // Image-list icons get their bitmap resolved here: a non-negative ImageIndex wins,
                // otherwise ImageKey selects the image.
                if (bmp != null && bmp.ImageList is ImageList list)
                {
                    if (bmp.ImageIndex > -1)
                    {
                        bmp.Source = list.Images[bmp.ImageIndex];
                    }
                    else
                    {
                        bmp.Source = list.Images[bmp.ImageKey];
                    }
                }

                IconElement iconElement = IconElement.CreateElement(_icon);
                // A null element from CreateElement leaves the panel empty.
                if (iconElement != null)
                {
                    _iconPanel.Children.Add(iconElement);
                }
            }
            else if (Checked)
            {
                // Check-mark glyph sized to the checkbox glyph size before it becomes an element.
                C1.Framework.C1Icon icon = Glyphs.CheckMark;
                icon.Size = Consts.CheckBox_GlyphSize;
                _iconPanel.Children.Add(IconElement.CreateElement(icon));
            }
        }

        #region ISplitButtonItemView

        bool ISplitButtonItemView.Enabled
        {
            get
            {
                return Enabled;
            }

            set
            {
                Enabled = value;
            }
        }

        bool ISplitButtonItemView.Visible
        {
            get
            {
                return Visible;
            }

            set
            {
                Visible = value;
            }
        }

        bool ISplitButtonItemView.IsHot
        {
            get
            {
                return IsHot;
            }
        }

        /// <summary>
        /// Forwards the interface Click event to the element's own Click, so subscribers attach
        /// directly to it.
        /// </summary>
        event System.EventHandler ISplitButtonItemView.Click { add => Click += value; remove => Click -= value; }
        #endregion ISplitButtonItemView
    }
}
