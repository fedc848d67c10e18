using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using C1.Win.Localization;
using C1.Win.SuperTooltip;

namespace C1.Framework
{
    /// <summary>
    /// Lightweight user interface (UI) element.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="T:C1.Framework.XViewLight" /> control represents an entire lightweight UI hierarchy. 
    /// It maintains elements tree and is responsible for the rendering operations 
    /// and mouse interactivity support.</para>
    /// </remarks>
    /// <seealso cref="T:C1.Framework.Element" />
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.ToolboxItem(false)]
    public abstract class XViewLight : Control, IView
    {
        private Cursor _userCursor;
        private HostedElement _eHosted;
        private Element _eEnter;
        private Element _eFocus;
        private long _lastFaultTick;
        private int _updating;
        private bool _mouseEntered;

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Framework.XViewLight" /> class.
        /// </summary>
        protected XViewLight()
        {
            _eHosted = new HostedElement(this);
            DoubleBuffered = true;
        }
        #endregion

        #region ** options
        /// <summary>
        /// Gets or sets the root element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Element Element
        {
            get { return _eHosted != null ? _eHosted.Element : null; }
            set
            {
                // Replacing the root invalidates every cached element reference, so the hot state
                // is cleared on the old hovered element first, then the capture, mouse-enter,
                // hover and focus references are dropped. Without this step a later mouse or key
                // event could reach an element that is no longer in the tree.
                if (_eHosted.Element != value)
                {
                    // The hosted wrapper's width is set to -1 before the new root is attached, so
                    // the next layout pass does not reuse a size computed for the old root.
                    _eHosted.Width = -1;
                    _eHosted.Element = value;
                    if (HoveredElement != null && HoveredElement.IsHot)
                        HoveredElement.IsHot = false;
                    CapturedElement = null;
                    _eEnter = null;
                    HoveredElement = null;
                    _eFocus = null;
                    if (value != null)
                    {
                        // The new root is sized to the client area before rescaling for the
                        // current DPI, and the cursor is refreshed after that, so both run against
                        // a sized tree. A null root only clears state and never triggers a repaint
                        // here.
                        UpdateElementBounds();
                        value.RescaleConstantsForDpi(this.GetDeviceDpi());
                        UpdateCursor();
                        Invalidate();
                    }
                }
            }
        }
        #endregion

        #region ** invalidation and layout
        /// <summary>
        /// Invalidates the specified element.
        /// </summary>
        /// <param name="e">The element.</param>
        protected void Invalidate(Element e)
        {
            // While BeginUpdate is in effect the counter is above zero and single-element
            // invalidation is suppressed. EndUpdate repaints the whole control once the counter
            // returns to zero.
            if (e != null && Element != null && _updating <= 0)
            {
                // A dirty element may have changed its bounds, so the whole control is repainted.
                // Otherwise only the element's current bounds are repainted.
                if (e.IsDirty)
                {
                    Invalidate();
                }
                else
                {
                    var r = GetBounds(e);
                    if (e.RenderStyle.HasShadow())
                    {
                        // A shadow is drawn outside the element bounds, so the repaint area is
                        // grown by 4 pixels to the right and bottom. For example, a 100x20 element
                        // at (10,10) repaints 104x24 at (10,10).
                        r.Width += 4;
                        r.Height += 4;
                    }
                    Invalidate(r);
                }
            }
        }
        /// <summary>
        /// Disables painting of the <see cref="T:C1.Framework.XViewLight" />.
        /// </summary>
        /// <remarks>
        /// <para>The caller shall call the <see cref="M:C1.Framework.XViewLight.EndUpdate" /> method to resume painting.
        /// It is intended to be used to suppress the painting during batch layout update.</para>
        /// </remarks>
        protected void BeginUpdate()
        {
            // Calls can be nested. Each BeginUpdate must be matched by one EndUpdate.
            _updating++;
        }
        /// <summary>
        /// Enables painting of the <see cref="T:C1.Framework.XViewLight" />.
        /// </summary>
        protected void EndUpdate()
        {
            _updating--;
            // The repaint happens only on the transition to exactly zero. An extra EndUpdate
            // drives the counter negative, and repainting then stays off until enough BeginUpdate
            // calls return it to zero.
            if (_updating == 0)
                Invalidate();
        }
        /// <summary>
        /// Runs after each paint. It removes embedded controls whose host element is gone, hidden,
        /// or attached to another view. It also drops or parks controls that end up clipped out by
        /// the chain of parent controls.
        /// </summary>
        private void UpdateHostedControls()
        {
            var controls = Controls;
            for (int i = 0; i < controls.Count; i++)
            {
                // Only controls tagged with a ControlHostElement are managed here. While the host
                // is applying a font the control is left alone.
                var host = controls[i].Tag as ControlHostElement;
                if (host == null || host.SettingFont)
                    continue;
                var ctl = host.Control;
                if (ctl == null || !host.IsVisible || host.HostControl != this)
                {
                    // The index is decremented after removal so the next loop pass checks the
                    // control that moved into this slot.
                    controls.RemoveAt(i--); // Control is gone
                }
                else if (ctl.Visible)
                {
                    var r = GetBounds(host, true, true);
                    // The host's content bounds are moved outward into each ancestor's coordinate
                    // space and intersected with that ancestor's bounds. What remains is the part
                    // actually visible on screen.
                    for (Control p = this; p.Parent != null; p = p.Parent) // check full visibility
                    {
                        var pr = p.Bounds;
                        if (p is Form && (p as Form).IsMdiChild) // skip MDI title
                        {
                            // An MDI child's bounds include its title bar and borders. The
                            // difference from the client height is cut from the top so the caption
                            // area is not counted as visible.
                            var delta = p.Bounds.Height - p.ClientRectangle.Height;
                            pr.Y += delta;
                            pr.Height -= delta;
                        }
                        r.Offset(pr.X, pr.Y);
                        r.Intersect(pr);
                    }
                    // Fewer than 2 pixels in either direction is treated as not visible.
                    if (r.Width < 2 || r.Height < 2) // hidden?
                    {
                        // A hidden control without focus is removed. A hidden control holding
                        // focus is instead moved far off-screen with zero size, so focus and any
                        // edit in progress survive. HiddenFocus ensures this happens only once.
                        if (!ctl.ContainsFocus) // no focus
                        {
                            controls.RemoveAt(i--);
                        }
                        else if (!host.HiddenFocus) // hide with focus
                        {
                            ctl.Bounds = new Rectangle(-32000, -32000, 0, 0);
                            host.HiddenFocus = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A lighter pass than UpdateHostedControls. Only controls tagged with an element that is
        /// hidden or hosted by another view are removed. It runs on every invalidation and when the
        /// handle is destroyed.
        /// </summary>
        private void CleanHostedControls()
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                var host = Controls[i].Tag as Element;
                if (host != null && (!host.Visible || host.HostControl != this))
                {
                    Controls.RemoveAt(i--); // Control is gone
                }
            }
        }
        #endregion

        #region ** framework overrides
        /// <summary>
        /// Disposes managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the inner tooltip is disposed because this control owns it. An external
                // SuperTooltip is left to its owner.
                DisposeInnerTooltip();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Invalidated" />.
        /// </summary>
        /// <param name="e">An <see cref="InvalidateEventArgs" /> that contains the event data.</param>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            CleanHostedControls();
            base.OnInvalidated(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.HandleDestroyed" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            CleanHostedControls();
            base.OnHandleDestroyed(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.EnabledChanged" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // Enabled is pushed to the root after the base handler runs, so the tree follows the
            // control's state.
            base.OnEnabledChanged(e);
            if (Element != null)
                Element.Enabled = Enabled;
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.RightToLeftChanged" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Element != null)
            {
                this.Element.RightToLeft = RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            }
        }
        /// <summary>
        /// Routine handler for <see cref="M:System.Windows.Forms.Control.RescaleConstantsForDpi(System.Int32,System.Int32)" />.
        /// </summary>
        /// <param name="deviceDpiOld">The old device DPI value.</param>
        /// <param name="deviceDpiNew">The new device DPI value.</param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // The tree is rescaled only when a root exists. A root assigned later is rescaled in
            // the Element setter.
            Element?.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        }
        #endregion

        #region ** focus management
        /// <summary>
        /// Gets the currently focused element.
        /// </summary>
        protected Element FocusedElement
        {
            get { return _eFocus; }
        }
        /// <summary>
        /// Focuses the specified element.
        /// </summary>
        /// <param name="e">The element to focus.</param>
        /// <returns>true if the focus has been set; false otherwise.</returns>
        protected bool Focus(Element e)
        {
            // A null argument is allowed and means clearing focus. It skips the enabled, visible
            // and focusable checks and still runs validation on the element that loses focus.
            if (e != null)
            {
                if (!e.IsEnabled || !e.IsVisible)
                    return false;
                // move up to the element that can be focused
                while (e != null && !e.Focusable)
                    e = e.Parent;
                if (e == null)
                    return false;
            }
            if (e != _eFocus) // different element
            {
                var ef = _eFocus;
                if (ef != null)
                {
                    // The move is refused while a validation event is running, or within 100 ms
                    // after a failed validation, so a cancelled Validating is not asked again at
                    // once. Focus is pushed back to the failing element's hosted control if it can
                    // take focus.
                    if (_inValidate || (!ef.Validated && DateTime.UtcNow.Ticks - _lastFaultTick < TimeSpan.TicksPerMillisecond * 100)) // consult with the previous element
                    {
                        var ctl = ef.HostedControl;
                        if (ctl != null && ctl.Parent != null && ctl.CanFocus)
                            ctl.Focus();
                        return false;
                    }
                    // Validated is set before the event is raised and reset only if the event
                    // cancels, so a handler reads the element as valid unless it rejects the
                    // change.
                    ef.Validated = true; // for backward compatibility when focusing from Control to Element
                    var vcancel = new System.ComponentModel.CancelEventArgs();
                    // _inValidate blocks nested focus changes that a handler might start while
                    // Validating or Validated is being raised. The finally block resets it even
                    // when a handler throws.
                    _inValidate = true;
                    try
                    {
                        ef.OnValidating(vcancel);
                    }
                    finally
                    {
                        _inValidate = false;
                    }
                    if (vcancel.Cancel) // cannot change
                    {
                        ef.Validated = false;
                        // The failure time is saved and used by the 100 ms guard above.
                        _lastFaultTick = DateTime.UtcNow.Ticks;
                        return false;
                    }
                    _inValidate = true;
                    try
                    {
                        ef.OnValidated(EventArgs.Empty);
                    }
                    finally
                    {
                        _inValidate = false;
                    }
                    // A Validated handler may itself move focus. LostFocus is raised only if the
                    // old element is still the focused one.
                    if (ef == _eFocus) // focus not changed
                    {
                        ef.OnLostFocus(EventArgs.Empty);
                        Invalidate(ef);
                    }
                }
                // The new element is assigned only if no handler has already changed focus.
                // Otherwise the earlier change wins and true is still returned.
                if (ef == _eFocus) // focus not changed during the event
                {
                    _eFocus = e;
                    if (e != null)
                    {
                        var handleElementFocus = HandleElementFocus;
                        // HandleElementFocus is turned off around Focus() so OnGotFocus does not
                        // auto-select the first element and override the element just chosen.
                        HandleElementFocus = false;

                        Focus();

                        HandleElementFocus = handleElementFocus;

                        // _eFocus is checked again because Focus() raises control focus events,
                        // and those can clear or replace it.
                        if (_eFocus != null)
                        {
                            _eFocus.OnGotFocus(EventArgs.Empty);
                            Invalidate(_eFocus);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Gets or sets a value that indicates whether the <see cref="T:C1.Framework.XViewLight" /> shall set focus to the first Element.
        /// </summary>
        protected bool HandleElementFocus { get; set; }
        private bool _inValidate;

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.GotFocus" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus events can arrive while the control is being disposed. The tree must not be
            // touched then.
            if (IsDisposed)
            {
                return;
            }
            if (HandleElementFocus)
            {
                if (_eFocus == null && Element != null && Element.HasChildren) // focus the first element
                {
                    var modKeys = ModifierKeys;
                    // Shift held while focus arrives means backward tab entry, so the search
                    // starts at the last child instead of the first.
                    var forward = (modKeys & Keys.Shift) == Keys.None;
                    var children = Element.Children;
                    var e0 = forward ? children[0] : children[children.Count - 1];
                    // The starting child is passed through GetNextElement with nested search and
                    // no wrap. A null result means no element can take a tab stop, and focus is
                    // left unset.
                    e0 = GetNextElement(e0, forward, true, true, false);
                    if (e0 != null)
                        Focus(e0);
                }
                else if (_eFocus != null) // check the visibility
                {
                    // The stored focus may point to an element that has become hidden or been
                    // detached from this view. The field is cleared before Focus(null), so no
                    // validation is run on it.
                    if (!_eFocus.IsVisible || _eFocus.HostControl == null)
                    {
                        _eFocus = null;
                        Focus(null);
                    }
                    else // invalidate the focused element
                    {
                        _eFocus.OnGotFocus(e);
                        if (_eFocus != null)
                            Invalidate(_eFocus);
                    }
                }
            }
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Leave" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnLeave(EventArgs e)
        {
            // Leaving the control clears element focus, which runs Validating, Validated and
            // LostFocus on the focused element.
            Focus(null);
            base.OnLeave(e);
        }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Validating" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            var ef = _eFocus;
            if (ef != null)
            {
                // After the element failed validation, later control-level validation is cancelled
                // without asking it again. Focus then stays until it validates.
                if (!_eFocus.Validated) // prevent consequent OnValidating calls
                {
                    e.Cancel = true;
                }
                else
                {
                    // The previous flag value is restored rather than cleared, because this can
                    // run while the element-level validation in Focus is already in progress.
                    var curValidate = _inValidate;
                    _inValidate = true;
                    try
                    {
                        ef.OnValidating(e);
                    }
                    finally
                    {
                        _inValidate = curValidate;
                    }
                }
            }
            base.OnValidating(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Validated" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnValidated(EventArgs e)
        {
            var ef = _eFocus;
            if (ef != null)
            {
                var curValidate = _inValidate;
                _inValidate = true;
                try
                {
                    ef.OnValidated(e);
                }
                finally
                {
                    _inValidate = curValidate;
                }
            }
            base.OnValidated(e);
        }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.KeyDown" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs" /> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_eFocus != null)
            {
                _eFocus.OnKeyDown(e);
                // Element key handlers may dispose the control, for example by closing a form.
                // Nothing else is touched after that.
                if (IsDisposed)
                    return;
                // Element.IsDirty is read without a null check. This relies on the root still
                // being set whenever a focused element exists.
                if (Element.IsDirty)
                    Invalidate();
            }
            // The base event is raised only if the focused element did not handle the key.
            if (!e.Handled)
                base.OnKeyDown(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.KeyUp" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs" /> that contains the event data.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (_eFocus != null)
            {
                _eFocus.OnKeyUp(e);
                if (IsDisposed)
                    return;
                if (Element.IsDirty)
                    Invalidate();
            }
            if (!e.Handled)
                base.OnKeyUp(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.KeyPress" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyPressEventArgs" /> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_eFocus != null)
            {
                _eFocus.OnKeyPress(e);
                if (IsDisposed)
                    return;
                if (Element.IsDirty)
                    Invalidate();
            }
            if (!e.Handled)
                base.OnKeyPress(e);
        }
        /// <summary>
        /// Determines whether the specified key is a regular input key or a special key that requires preprocessing. (Overrides <see cref="M:System.Windows.Forms.Control.IsInputKey(System.Windows.Forms.Keys)" />.)
        /// </summary>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values.</param>
        /// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Without element focus handling, every key except Tab and Shift+Tab counts as input,
            // so those two are left to the form's tab navigation.
            if (!HandleElementFocus)
                return keyData != Keys.Tab && keyData != (Keys.Tab | Keys.Shift);
            // The focused element is asked first. Only the keys it does not claim go on to element
            // navigation.
            if (_eFocus != null && _eFocus.IsInputKey(keyData)) // element itself can respond on keyboard input
                return true;
            switch (keyData)
            {
                // Down works like Tab and Up like Shift+Tab. If no move is possible, false is
                // returned and the key goes to normal dialog processing.
                case Keys.Tab:
                case Keys.Down:
                    return HandleTabKey(true);
                case Keys.Up:
                case Keys.Tab | Keys.Shift:
                    return HandleTabKey(false);
                default:
                    return base.IsInputKey(keyData);
            }
        }
        /// <summary>
        /// Search order: a sibling in the same parent without wrap; then the next control in each
        /// ancestor container up to the form; then the form's own cycle; and finally a wrapped
        /// search among siblings. True means focus moved or the key was used.
        /// </summary>
        private bool HandleTabKey(bool forward)
        {
            var ef = _eFocus;
            if (ef != null) // handle Tab key navigation between the elements
            {
                var ne = GetNextElement(ef, forward, true, false, false);
                if (ne != null)
                {
                    ne.Focus();
                    return true;
                }
                var pc = Parent;
                if (pc != null)
                {
                    // Validated is forced to true so the Validating raised while focus leaves the
                    // control does not cancel the move at once.
                    ef.Validated = true; // prevent the canceling of the focus
                    var self = this as Control;
                    // The climb goes one container at a time, searching for the next control from
                    // the current container's child. It stops at a Form or at the topmost parent.
                    for (var gc = pc.Parent; gc != null && !(pc is Form); pc = gc, gc = gc.Parent)
                    {
                        if (pc.SelectNextControl(self, forward, true, true, false))
                        {
                            // Success counts only when focus actually left this control, or
                            // validation of the element failed (Validated is false again). In the
                            // failure case the key is still used.
                            if (!self.ContainsFocus || !ef.Validated)
                                return true;
                        }
                        self = pc;
                    }
                    // the last attempt to obtain focus
                    if (pc.SelectNextControl(self, forward, true, true, true))
                    {
                        if (!self.ContainsFocus || !ef.Validated)
                            return true;
                    }
                    // Forms may have the IsMdiChild == true
                    var form = pc as Form;
                    // MDI children and top-level forms are searched again from the start, as
                    // SelectNextControl with null begins a fresh cycle.
                    if (form != null && (form.IsMdiChild || form.ParentForm == null) &&
                        form.SelectNextControl(null, forward, true, true, false))
                    {
                        if (!ContainsFocus || !ef.Validated)
                            return true;
                    }
                }
                // No other control took focus, so the search wraps inside this view.
                ne = GetNextElement(ef, forward, true, false, true);
                if (ne != null)
                {
                    ne.Focus();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the next element.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="forward">if set to <c>true</c> [forward].</param>
        /// <param name="tabStopOnly">if set to <c>true</c> [tab stop only].</param>
        /// <param name="nested">if set to <c>true</c> [nested].</param>
        /// <param name="wrap">if set to <c>true</c> [wrap].</param>
        protected virtual Element GetNextElement(Element e, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            var ne = (Element)null;
            if (e != null && e.Parent != null && e.Parent.HasChildren)
            {
                var pes = e.Parent.Children;
                var ind = pes.IndexOf(e);
                if (forward)
                {
                    if (nested && e.HasChildren)
                        ne = e.Children.GetNextElement(0, e.Children.Count - 1, tabStopOnly, nested);
                    if (ne == null)
                        ne = pes.GetNextElement(ind + 1, pes.Count - 1, tabStopOnly, nested);
                    // The non-short-circuit & is harmless here because both operands are plain
                    // booleans.
                    if (ne == null & wrap)
                        ne = pes.GetNextElement(0, ind - 1, tabStopOnly, nested);
                }
                else
                {
                    if (nested && e.HasChildren)
                        ne = e.Children.GetPreviousElement(e.Children.Count - 1, 0, tabStopOnly, nested);
                    if (ne == null)
                        ne = pes.GetPreviousElement(ind - 1, 0, tabStopOnly, nested);
                    if (ne == null & wrap)
                        ne = pes.GetPreviousElement(pes.Count - 1, ind + 1, tabStopOnly, nested);
                }
            }
            return ne;
        }
        #endregion

        #region ** mouse interactivity
        /// <summary>
        /// Gets or sets the captured element.
        /// </summary>
        protected Element CapturedElement { get; set; }
        /// <summary>
        /// Gets the element currently hovered by mouse.
        /// </summary>
        protected Element HoveredElement { get; private set; }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseWheel" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel event bubbles from the hit element up through its parents until an enabled
            // element handles it. Handled is then set so the event does not also scroll a parent
            // control.
            var he = HitTest(e.Location);
            if (he != null && he.IsEnabled)
            {
                for (; he != null; he = he.Parent)
                {
                    if (he.Enabled && he.OnMouseWheel(e))
                    {
                        var e1 = e as HandledMouseEventArgs;
                        if (e1 != null)
                            e1.Handled = true;
                        return;
                    }
                }
            }
            base.OnMouseWheel(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseMove" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                // While an element holds the capture it receives every move, even outside its
                // bounds.
                var hee = (CapturedElement != null) ? CapturedElement : HitTest(e.Location);
                if (hee != null && hee.IsEnabled)
                {
                    hee.OnMouseMove(e);
                    if (Element.IsDirty)
                        Invalidate();
                }
                // Hover is rechecked on every move, even when no element handled the move.
                CheckHover();
                base.OnMouseMove(e);
            }
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Click" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // A click goes to an element only if the mouse-down captured it and the pointer is
            // still over the same enabled element, so pressing on one element and releasing on
            // another gives no element click.
            if (CapturedElement != null)
            {
                var he = HitTest();
                if (he == CapturedElement && he.IsEnabled)
                {
                    he.OnClick(e);
                    if (IsDisposed)
                        return;
                    if (Element.IsDirty)
                        Invalidate();
                }
            }
            base.OnClick(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.DoubleClick" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnDoubleClick(EventArgs e)
        {
            // DoubleClick uses hit testing only, with no capture check.
            var he = HitTest();
            if (he != null && he.IsEnabled)
            {
                he.OnDoubleClick(e);
                if (IsDisposed)
                    return;
                if (Element.IsDirty)
                    Invalidate();
            }
            base.OnDoubleClick(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseDown" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            var he = HitTest(e.Location);
            // An existing capture blocks a new one, so a second button pressed during a drag is
            // not passed to elements.
            if (he != null && CapturedElement == null)
            {
                if (he.IsEnabled)
                {
                    var selectable = GetStyle(ControlStyles.Selectable);
                    // The first click on an unfocused control focuses the control itself.
                    // HandleElementFocus is turned off so OnGotFocus does not pick the first
                    // element. Focus then goes to the clicked element.
                    if (selectable && !ContainsFocus && !DesignMode) // attempt to focus
                    {
                        var swallowMouse = false;
                        // swallowMouse is true only when the pressed button is still physically
                        // down at this point.
                        if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) == MouseButtons.Left ||
                            e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) == MouseButtons.Right)
                            swallowMouse = true;
                        var handleElementFocus = HandleElementFocus;
                        HandleElementFocus = false;
                        Focus();
                        HandleElementFocus = handleElementFocus;
                        // If that button was released during Focus(), for example while a
                        // validation dialog was shown, the press is dropped. This keeps an element
                        // from getting a MouseDown with no matching gesture.
                        if (swallowMouse) // swallow the first click to focus
                        {
                            // the Click/DoubleClick should not be swallowed
                            if (e.Button == MouseButtons.Left && (MouseButtons & MouseButtons.Left) != MouseButtons.Left ||
                                e.Button == MouseButtons.Right && (MouseButtons & MouseButtons.Right) != MouseButtons.Right)
                                return;
                        }
                    }
                    CapturedElement = he;
                    // In a non-selectable control, clicking clears element focus instead of
                    // setting it.
                    Focus(selectable ? CapturedElement : null);
                    // Focus(...) can raise events that reset the capture, so it is checked again
                    // before MouseDown is sent.
                    if (CapturedElement != null)
                    {
                        CapturedElement.OnMouseDown(e);
                        if (IsDisposed)
                            return;
                        if (Element.IsDirty)
                            Invalidate();
                    }
                }
                else // disabled
                {
                    // A disabled element still takes the capture so MouseUp returns to it. Of the
                    // button presses it gets only right-button down.
                    CapturedElement = he;
                    if (e.Button == MouseButtons.Right)
                        he.OnMouseDown(e);
                }
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseUp" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // MouseUp goes to the captured element when there is one. Otherwise it goes to
            // whatever is under the pointer.
            var he = (CapturedElement != null) ? CapturedElement : HitTest(e.Location);
            if (he != null)
            {
                if (he.IsEnabled)
                {
                    he.OnMouseUp(e);
                    if (IsDisposed)
                        return;
                    if (Element.IsDirty)
                        Invalidate();
                }
                else // disabled
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        he.OnMouseUp(e);
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        // A disabled element gets a lost-capture notice for the left button
                        // instead of MouseUp. It still sees right-button up.
                        he.OnMouseLostCapture(e);
                        if (IsDisposed)
                            return;
                        if (Element.IsDirty)
                            Invalidate();
                    }
                }
            }
            // The capture always ends on MouseUp. Hover is then rechecked because the pointer may
            // now be over another element.
            CapturedElement = null;
            CheckHover(); // may change
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseEnter" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag turns repeated enter and leave notifications into single events, which may
            // come from embedded child controls.
            if (!_mouseEntered)
            {
                _mouseEntered = true;
                CheckHover();
                base.OnMouseEnter(e);
            }
        }
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.MouseLeave" />.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_mouseEntered)
            {
                _mouseEntered = false;
                // Leaving the control drops any capture. Hover is cleared because HitTest is
                // skipped once the flag is false.
                CapturedElement = null;
                CheckHover();
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// Checks the hover state of the elements.
        /// </summary>
        /// <remarks>
        /// The method shall be called when Element is changed or animated.
        /// </remarks>
        protected void CheckHover()
        {
            // Hover is not tracked while the layout is dirty, because hit testing would use stale
            // bounds.
            if (IsDisposed || _eHosted.IsDirty || DesignMode)
                return;
            var he = (Element)null;
            if (_mouseEntered) // default position
                he = HitTest();
            var ee = CapturedElement;
            // Without a capture, the entered element is the nearest enabled element at or above
            // the hovered one. With a capture, the captured element stays entered wherever the
            // pointer is.
            if (ee == null) // determine the boundaries of the element that can be entered
            {
                for (var x = he; x != null; x = x.Parent)
                {
                    if (x.IsEnabled)
                    {
                        ee = x;
                        break;
                    }
                }
            }
            // Hover and enter are tracked separately. Hover follows the exact element hit and
            // drives the tooltip. Enter follows the enabled owner and drives the cursor. Leave is
            // always raised before enter.
            if (he != HoveredElement)
            {
                if (HoveredElement != null && HoveredElement.IsEnabled)
                    HoveredElement.OnMouseLeaveHover(EventArgs.Empty);
                HoveredElement = he;
                if (HoveredElement != null && HoveredElement.IsEnabled)
                    HoveredElement.OnMouseEnterHover(EventArgs.Empty);
                UpdateToolTip();
            }
            if (ee != _eEnter)
            {
                if (_eEnter != null && _eEnter.IsEnabled)
                    _eEnter.OnMouseLeave(EventArgs.Empty);
                _eEnter = ee;
                if (_eEnter != null && _eEnter.IsEnabled)
                    _eEnter.OnMouseEnter(EventArgs.Empty);
                UpdateCursor();
            }
        }
        #endregion

        #region ** rendering
        /// <summary>
        /// Routine handler for <see cref="E:System.Windows.Forms.Control.Paint" />.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Bounds are synced to the client size before anything else, because layout and the
            // checks below depend on it.
            UpdateElementBounds();
            // validate focused element
            if (_eFocus != null)
            {
                // The same stale-focus check as OnGotFocus. A repaint after the tree changes
                // removes focus from a hidden or detached element.
                if (!_eFocus.IsVisible || _eFocus.HostControl == null)
                {
                    _eFocus = null;
                    Focus(null);
                }
            }
            // layout the elements
            if (Element != null)
            {
                _eHosted.Layout(e.Graphics);
                // Layout may move elements under a still pointer, so hover is rechecked after it.
                CheckHover(); // may change
                // draw the elements
                var bElement = Element.Bounds;
                bElement.Location = Point.Empty;
                var g = e.Graphics;
                var aOrigin = GetScrollOrigin();
                // g.Clip returns a new Region that must be disposed. It also saves the original
                // clip, which RenderArea restores after each pass.
                using (var clp = g.Clip) // prevent leaking
                {
                    // The scroll origin splits the client area into frozen bands: the top-left
                    // corner, the top strip, the left strip, and the scrolling body. For example,
                    // origin (30,20) on a 200x100 control paints the corner 30x20, the top strip
                    // at x=30 with height 20, the left strip at y=20 with width 30, and the body
                    // from (30,20).
                    var b = new Rectangle();

                    if (aOrigin.X > 0 && aOrigin.Y > 0)
                    {
                        b = bElement;
                        b.Size = new Size(aOrigin.X, aOrigin.Y);
                        RenderArea(bElement, g, b, Point.Empty, aOrigin, clp);
                    }
                    if (aOrigin.Y > 0)
                    {
                        b = bElement;
                        // b keeps the full width, so the strip runs past the right edge. The clip
                        // intersection with the original clip limits the drawing.
                        b.X = aOrigin.X;
                        b.Height = aOrigin.Y;
                        RenderArea(bElement, g, b, new Point(0, 0), aOrigin, clp);
                    }
                    if (aOrigin.X > 0)
                    {
                        b = bElement;
                        b.Y = aOrigin.Y;
                        b.Width = aOrigin.X;
                        RenderArea(bElement, g, b, new Point(0, 0), aOrigin, clp);
                    }

                    b = bElement;
                    b.Location = aOrigin;
                    // The body is clipped to start at the origin. The tree is still rendered at
                    // the full bounds, so the frozen bands are drawn again underneath, clipped
                    // away.
                    RenderArea(bElement, g, b, Point.Empty, Point.Empty, clp);
                }
            }
            // Embedded controls are placed only after layout and rendering, so their host bounds
            // are current.
            UpdateHostedControls();
            base.OnPaint(e);
        }
        private void RenderArea(Rectangle r, Graphics g, Rectangle clip, Point scrollPosition, Point originPoint, Region originClip)
        {
            var rClip = clip;
            // Each pass narrows the clip and then restores it, so the intersections do not add up
            // from one pass to the next.
            g.IntersectClip(rClip);
            var b = r;
            b.Offset(scrollPosition);
            Element.Render(g, b);
            g.Clip = originClip;
        }
        private Point GetScrollOrigin()
        {
            if (Element != null)
                return Element.GetScrollOrigin();
            else
                return Point.Empty;
        }
        /// <summary>
        /// Gets the <see cref="T:System.Drawing.Rectangle" /> representing the layout bounds of the non-hidden portion of the <see cref="T:C1.Framework.Element" />.
        /// </summary>
        /// <param name="e">The <see cref="T:C1.Framework.Element" />.</param>
        /// <param name="contentArea">Specifies whether the returned bounds are for <see cref="P:C1.Framework.Element.ContentBounds" /> or <see cref="P:C1.Framework.Element.Bounds" />.</param>
        /// <param name="clip">Specifies whether to offset and clip the returned bounds by all children and parents of the <see cref="T:C1.Framework.Element" />.</param>
        /// <remarks>The layout and visible bounds of a <see cref="T:C1.Framework.Element" /> are not the same. 
        /// The visible bounds are typically smaller than the layout bounds because
        /// some layout bounds include areas occupied by nested <see cref="T:C1.Framework.Element" /> objects that are in a hidden state. 
        /// The display of the nested <see cref="T:C1.Framework.Element" /> objects is not guaranteed because of space constraints and other considerations.</remarks>
        protected Rectangle GetBounds(Element e, bool contentArea = false, bool clip = false)
        {
            return e.GetBounds(null, contentArea, clip);
        }
        private void UpdateElementBounds()
        {
            if (Element != null)
                Element.Size = ClientSize;
        }
        /// <summary>
        /// Gets the element bound to the current mouse position.
        /// </summary>
        protected Element HitTest()
        {
            var pt = PointToClient(Control.MousePosition);
            return HitTest(pt);
        }
        /// <summary>
        /// Gets the element bound to the specified point.
        /// </summary>
        /// <param name="pt">The point.</param>
        protected Element HitTest(Point pt)
        {
            if (Element == null)
                return null;
            return Element.HitTest(pt);
        }
        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
        /// </summary>        
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set
            {
                // The user's cursor is stored separately so UpdateCursor can fall back to it when
                // no element sets its own cursor.
                _userCursor = value;
                if (value != base.Cursor)
                    base.Cursor = value;
            }
        }
        private void UpdateCursor()
        {
            var cursor = (Cursor)null;
            // The cursor comes from the nearest entered element or ancestor whose style sets one.
            for (var ee = _eEnter; ee != null; ee = ee.Parent)
            {
                var ec = ee.RenderStyle.Cursor;
                if (ec != null)
                {
                    cursor = ec;
                    break;
                }
            }
            // The compare uses the style cursor before the null fallback, so a null style cursor
            // always reassigns the user's cursor.
            if (Cursor != cursor)
            {
                if (cursor == null)
                    cursor = _userCursor;
                base.Cursor = cursor;
            }
        }
        #endregion
        #region ** tool tips
        private C1SuperTooltipBase _toolTipInt;
        private C1SuperTooltipBase _toolTipExt;
        private bool _showTooltips;

        /// <summary>
        /// Gets or sets the external instance of C1SuperTooltip class used to display tooltips for inner elements.
        /// </summary>
        [C1Category(typeof(C1.Win.Strings), "Behavior")]
        [C1Description(typeof(C1.Win.Strings), "XView.SuperTooltip", "The external instance of C1SuperTooltip class used to display tooltips for inner elements.")]
        [TypeConverter(typeof(TooltipConverter))]
        [DefaultValue(null)]
        protected C1SuperTooltipBase SuperTooltip
        {
            get
            {
                return _toolTipExt;
            }
            set
            {
                if (_toolTipExt != value)
                {
                    // The current tooltip is found before the field changes. It then hands over
                    // this control's registration to the new one, falling back to the inner
                    // instance when the value is null. This happens only while tooltips are shown.
                    var curTooltip = _toolTipExt ?? InnerTooltip;
                    _toolTipExt = value;
                    var newTooltip = _toolTipExt ?? InnerTooltip;
                    if (ShowToolTips)
                    {
                        curTooltip.MoveXViewTo(this, newTooltip);
                    }
                }
            }
        }


        /// <summary>
        /// Gets internal instance of <see cref="C1SuperTooltipBase"/>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected C1SuperTooltipBase InnerTooltip
        {
            get
            {
                // Created on first use with fixed styling. Dispose releases it.
                if (_toolTipInt == null)
                {
                    _toolTipInt = new C1SuperTooltipBase();
                    _toolTipInt.RoundedCorners = true;
                    _toolTipInt.BackgroundGradient = BackgroundGradient.Automatic;
                } 
                return _toolTipInt;
            }
        }

        /// <summary>
        /// Gets effective C1SuperTooltip instance used to show tooltips associated with particular elements. 
        /// That is external instance if it is set or internal instance if external instance is null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected C1SuperTooltipBase EffectiveTooltip
        {
            get
            {
                return _toolTipExt ?? InnerTooltip;
            }
        }

        /// <summary>
        /// Gets or sets whether tooltips should be shown for elements which have them associated.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        protected bool ShowToolTips
        {
            get
            {
                return _showTooltips;
            }
            set
            {
                if (_showTooltips != value)
                {
                    _showTooltips = value;
                    // Turning tooltips off detaches this control from whichever tooltip is active.
                    // Turning them on attaches nothing until UpdateToolTip runs.
                    if (!value)
                    {
                        if (_toolTipExt != null)
                        {
                            _toolTipExt.DetachFromXView(this);
                        }
                        else if (_toolTipInt != null)
                        {
                            _toolTipInt.DetachFromXView(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the tooltip for element.
        /// </summary>
        /// <param name="control">The element.</param>
        /// <param name="text">The text to be shown as a tooltip.</param>
        protected void SetToolTip(Control control, string text)
        {
            InnerTooltip.SetToolTipInt(control, text);
        }

        /// <summary>
        /// Gets the tooltip associated with particular element.
        /// </summary>
        /// <param name="control">The element.</param>
        /// <returns>A string containing associated element tooltip.</returns>
        protected string GetToolTip(Control control)
        {
            return InnerTooltip.GetToolTipInt(control);
        }

        /// <summary>
        /// Update tooltip for hovered element.
        /// </summary>
        protected void UpdateToolTip()
        {
            // The inner tooltip is not created here. Creation waits until there is a change to
            // apply.
            var externalTooltip = (_toolTipExt ?? _toolTipInt);
            if (ShowToolTips)
            {
                // Tooltip text is not refreshed while the tooltip is tracking.
                if (externalTooltip == null || !externalTooltip.TrackingMode)
                {
                    string newTooltip = string.Empty;

                    // The text comes from the nearest hovered element or ancestor with non-empty
                    // tooltip text. If none is found the text stays empty, which clears the
                    // tooltip.
                    for (var ee = HoveredElement; ee != null; ee = ee.Parent)
                    {
                        var te = ee as IToolTipElement;
                        if (te != null)
                        {
                            newTooltip = te.ToolTipText;
                            if (newTooltip != null && newTooltip.Length > 0)
                                break; // found some tooltip
                        }
                    }

                    if (newTooltip == null)
                        newTooltip = string.Empty;

                    string curTooltip = externalTooltip != null ? externalTooltip.GetToolTipInt(this) : string.Empty;
                    // The text is set only when it changes, so moving between elements with the
                    // same text does not restart the tooltip.
                    if (newTooltip != curTooltip)
                    {
                        if (externalTooltip == null)
                        {
                            externalTooltip = InnerTooltip;
                        }

                        externalTooltip.SetToolTipInt(this, newTooltip);
                    }
                }
            }
        }
        /// <summary>
        /// Hides the tooltip if it is visible.
        /// </summary>
        protected void HideToolTip()
        {
            var externalTooltip = (_toolTipExt ?? _toolTipInt);
            if (externalTooltip != null)
            {
                externalTooltip.Hide();
            }
        }

        private void DisposeInnerTooltip()
        {
            if (_toolTipInt != null)
            {
                // Registrations are removed before disposing, so none of the registered controls
                // keep a reference to a disposed tooltip.
                _toolTipInt.RemoveAll();
                _toolTipInt.Dispose();
                _toolTipInt = null;
            }
        }
        #endregion

        #region ** IView implementation
        bool IView.HandleElementFocus
        {
            get { return HandleElementFocus; }
            set { HandleElementFocus = value; }
        }
        Element IView.FocusedElement
        {
            get { return _eFocus; }
        }
        bool IView.Focus(Element e)
        {
            return Focus(e);
        }
        Element IView.Element
        {
            get { return Element; }
            set { Element = value; }
        }
        Rectangle IView.GetBounds(Element e)
        {
            return GetBounds(e, false, false);
        }
        Rectangle IView.GetBounds(Element e, bool contentArea, bool clip)
        {
            return GetBounds(e, contentArea, clip);
        }
        void IView.CheckHover()
        {
            CheckHover();
        }
        /// <summary>
        /// The control argument is ignored. Key handling always refers to this view's focused
        /// element.
        /// </summary>
        bool IView.IsInputKey(Control ctl, Keys keyData)
        {
            return IsInputKey(keyData);
        }
        Element IView.HitTest()
        {
            return HitTest();
        }
        void IView.Invalidate(Element e)
        {
            Invalidate(e);
        }
        void IView.Update()
        {
            base.Update();
        }
        #endregion
    }
}
