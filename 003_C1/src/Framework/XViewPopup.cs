/*
 * Shows an element in a borderless top-level popup positioned under the element that owns it, and
 * hides it when focus or the mouse moves elsewhere. The constructor wraps the popup element in a
 * docked XView. Show lays that element out, sizes the popup to it and places it in screen
 * coordinates beside the owner's bounds. Making the popup visible subscribes to the owner form's
 * deactivation and capture changes and installs an application-wide message filter. Hiding it,
 * whether from those handlers, the filter or a caller, removes them again, so each show/hide cycle
 * pairs one subscription with one removal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Framework
{
    #region XViewPopup
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class XViewPopup : Control
    {
        private XView _xView;
        private Element _ownerElement;
        private XViewPopupMessageFilter _filter;

        [DllImport("user32", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public XViewPopup(Element ownerElement, Element popUpElement)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Starting hidden means the first real visibility change happens in Show, so
            // OnVisibleChanged only hooks events once the popup has been sized and placed.
            Visible = false;
            _xView = new XView();
            _xView.BorderStyle = BorderStyle.None;
            _xView.ScrollBars = ScrollBars.None;
            _xView.Element = popUpElement;
            _xView.Dock = DockStyle.Fill;
            Controls.Add(_xView);

            _ownerElement = ownerElement;
        }

        public void Show()
        {
            var el = _xView.Element;
            // The element must be laid out before its Width and Height are read for ClientSize.
            using (var g = CreateGraphics())
            {
                el.Layout(g);
            }
            ClientSize = new Size(el.Width, el.Height);
            // The owner's bounds come back in the host XView's client coordinates and are
            // converted to screen coordinates, because the popup is detached into its own
            // top-level window below.
            var xView = _ownerElement.HostControl as XView;
            var rc = xView.GetBounds(_ownerElement);
            rc = xView.RectangleToScreen(rc);
            Location = GetPopupLocation(rc);
            // Reading Handle forces the window to be created, and parenting it to no window makes
            // Location a screen position rather than one relative to the owner's form.
            SetParent(Handle, IntPtr.Zero);
            base.Show();
        }
        /// <summary>
        /// Each time the popup becomes visible a fresh filter is created; on hiding, that same
        /// instance is removed and cleared, and the form handlers are detached using equal
        /// delegates.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                if (ParentForm != null)
                {
                    ParentForm.Deactivate += new EventHandler(ParentForm_Deactivate);
                    ParentForm.MouseCaptureChanged += new EventHandler(ParentForm_Deactivate);
                }
                _filter = new XViewPopupMessageFilter(this);
                Application.AddMessageFilter(_filter);
            }
            else
            {
                if (ParentForm != null)
                {
                    ParentForm.Deactivate -= new EventHandler(ParentForm_Deactivate);
                    ParentForm.MouseCaptureChanged -= new EventHandler(ParentForm_Deactivate);
                }
                Application.RemoveMessageFilter(_filter);
                _filter = null;
            }
            base.OnVisibleChanged(e);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // CS_DROPSHADOW
                cp.ClassStyle |= 0x00020000;
                // WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST
                cp.ExStyle |= 0x08000088;
                return cp;
            }
        }
        /// <summary>
        /// Null when the owner has no host control or the host's top-level control is not a Form;
        /// then no form events are hooked and only the message filter closes the popup.
        /// </summary>
        internal Form ParentForm
        {
            get
            {
                if (_ownerElement != null && _ownerElement.HostControl != null)
                {
                    return _ownerElement.HostControl.TopLevelControl as Form;
                }
                return null;
            }
        }
        private void ParentForm_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }
        /// <summary>
        /// Starts at the owner's bottom-left and right-aligns when the popup is narrower. Example:
        /// owner X=100, Width=200, popup Width=150 gives X=300-150=150; a 250-wide popup stays at
        /// X=100. X is then pulled back inside the form's and the screen's right edge. If the popup
        /// would pass the screen bottom it flips above the owner, but only when that top stays
        /// below the screen top: screen bottom 1080, Y=1000, Height=150, owner Top=980 gives Y=830.
        /// </summary>
        private Point GetPopupLocation(Rectangle rcOwner)
        {
            Point pt = new Point(rcOwner.X, rcOwner.Bottom);
            if (Width < rcOwner.Width)
                pt.X = rcOwner.Right - Width;

            Control ownerCtrl = _ownerElement.HostControl;
            if (ownerCtrl != null && ownerCtrl.TopLevelControl != null)
            {
                Rectangle rc = ownerCtrl.TopLevelControl.Bounds;
                if (pt.X >= rc.Right)
                {
                    pt.X = Math.Min(rcOwner.Left, rc.Right);
                }

                rc = Screen.FromControl(ownerCtrl).Bounds;
                pt.X = Math.Min(pt.X, rc.Right - Width);
                if (pt.Y + Height > rc.Bottom)
                {
                    int topY = rcOwner.Top - Height;
                    if (topY > rc.Top)
                        pt.Y = topY;
                }
            }
            return pt;
        }

        /// <summary>
        /// Sees every message posted through the application's queue; PreFilterMessage always
        /// returns false, so messages are still dispatched and the filter only decides when to hide
        /// the popup.
        /// </summary>
        private class XViewPopupMessageFilter : IMessageFilter
        {
            private const int WM_PAINT = 0x000F;
            private const int WM_ACTIVATE = 0x0006;
            private const int WM_NCACTIVATE = 0x0086;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int WM_MBUTTONDOWN = 0x0207;
            private const int WM_NCLBUTTONDOWN = 0x00A1;
            private const int WM_NCRBUTTONDOWN = 0x00A4;
            private const int WM_NCMBUTTONDOWN = 0x00A7;

            private Control _owner;
            public XViewPopupMessageFilter(Control owner)
            {
                _owner = owner;
            }

            public bool PreFilterMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case WM_PAINT:
                        if (_owner != null && _owner.TopLevelControl != null && !_owner.TopLevelControl.ContainsFocus)
                            _owner.Hide();
                        break;
                    case WM_ACTIVATE:
                    case WM_NCACTIVATE:
                        // A zero WParam marks the window losing activation for both messages.
                        if (m.WParam == IntPtr.Zero)
                            _owner.Hide();
                        break;
                    case WM_LBUTTONDOWN:
                    case WM_RBUTTONDOWN:
                    case WM_MBUTTONDOWN:
                    case WM_NCLBUTTONDOWN:
                    case WM_NCRBUTTONDOWN:
                    case WM_NCMBUTTONDOWN:
                        // Cursor.Position is in screen coordinates, which matches Bounds here
                        // because Show set the popup's location in screen coordinates after
                        // detaching it from its parent.
                        if (!_owner.Bounds.Contains(Cursor.Position))
                            _owner.Hide();
                        break;
                }
                return false;
            }
        }
    }
    #endregion
}
