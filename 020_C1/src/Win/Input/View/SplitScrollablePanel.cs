/*
 * Extends the scrollable stack panel with two layout fix-ups for the split button drop-down. If
 * both scroll buttons become visible during a layout while a hot element is pending, the view
 * scrolls back by one button size when that element fits between the buttons, and the pending
 * element is then cleared. If a scroll button was hot before layout, the mouse position is checked
 * again, and a visible button still under the pointer is set hot and pressed.
 */
using C1.Framework;
using C1.Win.Input.DropDownForm;
using System;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    internal class SplitScrollablePanel : ScrollableStackPanel
    {
        private IDropDownOwner _owner;
        private Element _hotElement;

        internal SplitScrollablePanel(IDropDownOwner owner)
        {
            _owner = owner;
        }

        internal void SetHotElement(Element hotElement)
        {
            _hotElement = hotElement;
        }

        public override void Layout(System.Drawing.Graphics g)
        {
            XView xView = null;
            if (_owner.DropdDownForm != null)
            {
                xView = _owner.DropdDownForm.XView;
            }

            // Both values are read before base.Layout, because the checks below compare them with
            // the state after layout.
            bool isPrevVisible = ButtonPrevious.Visible;
            bool isHover = ButtonPrevious.IsHot || ButtonNext.IsHot;

            base.Layout(g);

            if (_hotElement != null && xView != null)
            {
                // Example: Height 200 and ButtonSize 20 leave a capacity of 160; a 22-pixel item
                // fits, so ScrollPosition.Y drops by 20.
                if (!isPrevVisible && ButtonPrevious.Visible && ButtonNext.Visible)
                {
                    int itemHeight = _hotElement.Height;
                    int capacity = Height - ButtonSize * 2;
                    if (itemHeight <= capacity)
                    {
                        var p = ScrollablePanel.ScrollPosition;
                        p.Y -= ButtonSize;
                        ScrollablePanel.ScrollPosition = p;
                    }
                }

                _hotElement = null;
            }

            // Runs only when a button was hot before layout and the drop-down form's view exists,
            // since button bounds and the pointer position come from that view.
            if (isHover && xView != null)
            {
                var pt = xView.PointToClient(Control.MousePosition);
                CheckButtonHot(xView, ButtonPrevious, pt);
                CheckButtonHot(xView, ButtonNext, pt);
            }
        }

        private static void CheckButtonHot(XView xView, RepeatButtonElement button, System.Drawing.Point pt)
        {
            if (button.Visible)
            {
                if (xView.GetBounds(button).Contains(pt))
                {
                    button.IsHot = true;
                    button.IsPressed = true;
                }
            }
        }
    }
}
