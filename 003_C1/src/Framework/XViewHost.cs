using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// Class XViewHost is a base WinForms control used for hosting <see cref="XView"/>.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.Control" />
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class XViewHost : Control
    {

        #region Dispose

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // XView is null if InitializeComponent never ran. Every handler attached there is
            // detached first, so the disposed view cannot call back into this control.
            if (disposing && XView != null)
            {
                XView.Click -= XView_Click;
                XView.DoubleClick -= XView_DoubleClick;
                XView.MouseDown -= View_OnMouseDown;
                XView.MouseUp -= View_MouseUp;
                XView.MouseMove -= View_MouseMove;
                XView.MouseLeave -= View_MouseLeave;
                XView.MouseWheel -= View_MouseWheel;
                XView.MouseClick -= View_MouseClick;
                XView.MouseEnter -= View_MouseEnter;
                XView.MouseDoubleClick -= View_MouseDoubleClick;
                XView.MouseCaptureChanged -= View_MouseCaptureChanged;
                XView.MouseHover -= View_MouseHover;
                XView.KeyDown -= View_KeyDown;
                XView.KeyUp -= View_KeyUp;
                XView.KeyPress -= View_KeyPress;

                // The host disposes the view even when it was passed to InitializeComponent, so a
                // caller must not reuse that view afterwards.
                XView.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Control Creation

        /// <summary>
        /// The <see cref="XView"/> instance used for rendering.
        /// </summary>
        /// <value>The view.</value>
        protected XView XView { get; private set; }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="xview">The xview.</param>
        protected void InitializeComponent(XView xview = null)
        {
            if (xview == null)
            {
                XView = new XView
                {
                    Dock = DockStyle.Fill,
                    BorderStyle = BorderStyle.None,
                    AutoSizeElement = AutoSizeElement.Both,
                    ScrollBars = ScrollBars.None
                };
            }
            else
            {
                XView = xview;
            }

            XView.Click += XView_Click;
            XView.DoubleClick += XView_DoubleClick;
            XView.MouseDown += View_OnMouseDown;
            XView.MouseUp += View_MouseUp;
            XView.MouseMove += View_MouseMove;
            XView.MouseLeave += View_MouseLeave;
            XView.MouseWheel += View_MouseWheel;
            XView.MouseClick += View_MouseClick;
            XView.MouseEnter += View_MouseEnter;
            XView.MouseDoubleClick += View_MouseDoubleClick;
            XView.MouseCaptureChanged += View_MouseCaptureChanged;
            XView.MouseHover += View_MouseHover;
            XView.KeyDown += View_KeyDown;
            XView.KeyUp += View_KeyUp;
            XView.KeyPress += View_KeyPress;

            Controls.Add(XView);
        }

        /// <summary>
        /// Lets code in this assembly query the protected IsInputKey, including any override in a
        /// derived control.
        /// </summary>
        internal virtual bool IsInputKeyHost(Keys keyData)
        {
            return IsInputKey(keyData);
        }

        /// <summary>
        /// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
        /// </summary>
        /// <returns>
        /// true if the specified key is a regular input key; otherwise, false.
        /// </returns>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values. </param>
        /// <filterpriority>2</filterpriority>
        protected override bool IsInputKey(Keys keyData)
        {
            // The host itself claims no input keys. Derived controls override this to claim keys.
            return false;
        }

        #endregion

        #region View events

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.GotFocus" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus is handed on to the view, because the key handlers below listen to the view,
            // not the host.
            XView.Focus();
        }

        /// <summary>
        /// These handlers raise the view's events again as this control's own, passing the same
        /// event arguments. Mouse positions therefore stay relative to the view.
        /// </summary>
        private void XView_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        private void XView_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void View_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void View_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void View_MouseHover(object sender, EventArgs e)
        {
            OnMouseHover(e);
        }

        private void View_MouseCaptureChanged(object sender, EventArgs e)
        {
            OnMouseCaptureChanged(e);
        }

        private void View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(e);
        }

        private void View_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void View_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        private void View_MouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        private void View_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void View_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        private void View_OnMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        #endregion
    }
}
