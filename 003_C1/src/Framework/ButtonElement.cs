using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace C1.Framework
{
    /// <summary>
    /// A button element contains text and/or image to display, and applies default style and button behavior when added to a panel.  
    /// </summary>
    public class ButtonElement : StackPanel, IToolTipElement
    {
        /// <summary>
        /// The <see cref="E:Click"/> event is raised when user clicks a button.
        /// </summary>
        public event EventHandler Click;

        [CLSCompliant(false)]
        protected string _toolTipText;

        /// <summary>
        /// Called when the <see cref="E:Click"/> is invoked.
        /// </summary>
        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        public ButtonElement(Style style, params object[] content)
        {
            HitTestable = true;
            Style = style;
            Orientation = Orientation.Horizontal;

            if (content != null)
            {
                foreach (object obj in content)
                {
                    Element c = obj as Element;
                    // An Image becomes an ImageElement. Any other non-Element object is shown as
                    // text through ToString(), and null entries are skipped.
                    if (c == null && obj is Image) c = new ImageElement(obj as Image);
                    if (c == null && obj != null) c = new TextElement(obj.ToString());
                    if (c != null) Children.Add(c);
                }
            }
        }

        public ButtonElement(Style style) : this(style, null)
        {
        }

        public ButtonElement(params object[] content) : this(null, content)
        {
        }

        public ButtonElement()
            : this(null, null)
        {
        }

        /// <summary>
        /// The text of a <see cref="TextElement"/> or null if not exists.
        /// </summary>
        public string Text
        {
            get
            {
                TextElement te = GetTextElement();
                if (te == null)
                    return null;
                return te.Text;
            }
            // The setter creates a TextElement at the end when none exists, so setting Text always
            // adds one.
            set { GetTextElement(true).Text = value; }
        }

        /// <summary>
        /// The image of an <see cref="ImageElement"/> or null if not exists.
        /// </summary>
        public Image Image
        {
            get
            {
                ImageElement ie = GetImageElement();
                if (ie == null)
                    return null;
                return ie.Image;
            }
            // A created ImageElement is inserted first, so the image comes before any text in the
            // horizontal stack.
            set { GetImageElement(true).Image = value; }
        }

        /// <summary>
        /// Gets the <see cref="TextElement"/> in the button. 
        /// </summary>
        /// <returns>
        /// Return <see cref="TextElement"/> or null if there isn't an instance of <see cref="TextElement"/>
        /// child.
        /// </returns>
        public TextElement GetTextElement()
        {
            return GetTextElement(false);
        }

        /// <summary>
        /// Gets the <see cref="TextElement"/> in the button.  If force is <b>true</b> and an element does not exist, an element will be created. 
        /// </summary>
        /// <returns>
        /// Return <see cref="TextElement"/>.  If force is <b>false</b> and an element does not exist, <b>null</b> is returned.
        /// </returns>
        public TextElement GetTextElement(bool force)
        {
            // Only the first matching child is returned, and any later ones are ignored.
            foreach (object obj in Children)
                if (obj is TextElement) 
                    return obj as TextElement;

            if (force)
            {
                TextElement result = new TextElement();
                Children.Add(result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="ImageElement"/> in a <see cref="ButtonElement"/>. 
        /// </summary>
        /// <returns>
        /// Return <see cref="ImageElement"/> or null if there isn't an instance of <see cref="ImageElement"/>
        /// child.
        /// </returns>
        public ImageElement GetImageElement()
        {
            return GetImageElement(false);
        }

        /// <summary>
        /// Gets the <see cref="ImageElement"/> in a <see cref="ButtonElement"/>.  If force is <b>true</b> and an element does not exist, an element will be created. 
        /// </summary>
        /// <returns>
        /// Return <see cref="ImageElement"/>.  If force is <b>false</b> and an element does not exist, <b>null</b> is returned.
        /// </returns>
        public ImageElement GetImageElement(bool force)
        {
            foreach (object obj in Children)
                if (obj is ImageElement) 
                    return obj as ImageElement;

            if (force)
            {
                ImageElement result = new ImageElement();
                Children.Insert(0, result);
                return result;
            }
            return null;
        }

        #region IToolTipElement Members

        /// <summary>
        /// Gets or sets the tooltip text of the element.
        /// </summary>
        public virtual string ToolTipText 
        { 
            get
            {
                return _toolTipText;
            }
            set
            {
                _toolTipText = value;
            }
        }

        /// <summary>
        /// Programmatically performs a button element's click action.
        /// </summary>
        public void PerformClick()
        {
            OnClick();
        }

        /// <summary>
        /// Usage example:  myButtonElement.Image = ButtonElement.GetPushImage(...); 
        /// </summary>
        public static Image GetPushImage(Size sz, string text, Font font, bool focused = false, PushButtonState state = PushButtonState.Default)
        {
            // This screen Graphics is not used for drawing. The button is drawn into the new
            // bitmap, which the caller owns.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                Rectangle rc = new Rectangle(0, 0, sz.Width, sz.Height);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    ButtonRenderer.DrawButton(bg, rc, text, font, focused, state);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Usage example:  myButtonElement.Image = ButtonElement.GetPushImage(...); 
        /// Update the image when button's PreferredSize is changed or OnHostControlChanged.
        /// </summary>
        public static Image GetPushImage(Image img, bool focused = false, PushButtonState state = PushButtonState.Default)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                Bitmap bmp = new Bitmap(img.Width, img.Height);
                Rectangle rc = new Rectangle(0, 0, img.Width, img.Height);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    ButtonRenderer.DrawButton(bg, rc, img, rc, focused, state);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Usage example:  myButtonElement.Image = ButtonElement.GetDropDownButton(...); 
        /// Update the image when button's PreferredSize is changed or OnHostControlChanged.
        /// </summary>
        public static Image GetDropDownButton(Size sz, ComboBoxState state = ComboBoxState.Normal)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                Rectangle rc = new Rectangle(0, 0, sz.Width, sz.Height);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    ComboBoxRenderer.DrawDropDownButton(bg, rc, state);
                }
                return bmp;
            }
        }

        /// <summary>
        /// Handles the <see cref="OnKeyDown"/> event is raised when has focus 
        /// and a key is pressed.
        /// </summary>
        /// <param name="e">The event data that contains information about the event.</param>
        public override void OnKeyDown(KeyEventArgs e)
        {
            // Enter clicks at once. Space only presses here, and the click comes on key up.
            if (e.KeyCode == Keys.Enter && !e.Handled)
            {
                OnClick();
                e.Handled = true;
            }
            if ((e.KeyCode == Keys.Space) && (!e.Handled))
            {
                IsPressed = true;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Handles the <see cref="OnKeyUp"/> event is raised when has focus 
        /// and a key is released.
        /// </summary>
        /// <param name="e">The event data that contains information about the event.</param>
        public override void OnKeyUp(KeyEventArgs e)
        {
            // The click needs the pressed state set on Space down. Escape clears that state first,
            // which cancels the click.
            if ((e.KeyCode == Keys.Space) && (!e.Handled) && (IsPressed))
            {
                OnClick();
                IsPressed = false;
                e.Handled = true;
            }
            if ((e.KeyCode == Keys.Escape) && (!e.Handled))
            {
                IsPressed = false;
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Handles the <see cref="OnMouseUp"/> event is raised when the mouse button is released while it is over this element.
        /// </summary>
        /// <param name="e">The event data that contains information about the event.</param>
        public override void OnMouseUp(MouseEventArgs e)
        {
            // The click fires only when the press began on this element. Release without an
            // earlier press does nothing.
            if ((IsPressed) && (e.Button == MouseButtons.Left))
            {
                OnClick();
                IsPressed = false;
            }
        }

        #endregion
    }

    public class RepeatButtonElement : ButtonElement
    {
        private Timer _timer;
        private int _interval;
        private int _delay;
        private int _pressDelay;
        private int _hoverDelay;
        private DateTime _start;

        public RepeatButtonElement(Style style, params object[] content)
            : base(style, content)
        {
            _pressDelay = 500;
            _interval = 150;
        }

        public RepeatButtonElement(Style style) : this(style, null)
        {
        }

        public RepeatButtonElement(params object[] content) : this(null, content)
        {
        }

        public RepeatButtonElement()
            : this(null, null)
        {
        }

        /// <summary>
        /// Gets or sets the interval between Push.
        /// </summary>
        /// <value>The interval in milliseconds. The default is 150.</value>
        public int Interval
        {
            get { return _interval; }
            set
            {
                _interval = Math.Max(0, value);
                if (_timer != null)
                    _timer.Interval = _interval;
            }
        }

        /// <summary>
        /// Gets or sets the time delay (in milliseconds) before Push starts repeating.
        /// </summary>
        /// <value>The delay, in milliseconds. The default is 500.</value>
        public int Delay
        {
            get { return _pressDelay; }
            set { _pressDelay = Math.Max(0, value); }
        }

        /// <summary>
        /// Gets or sets the time delay (in milliseconds) before Push have been pushed and hover.
        /// </summary>
        /// <value>The delay, in milliseconds. The default is 0.</value>
        public int HoverDelay
        {
            get { return _hoverDelay; }
            set { _hoverDelay = Math.Max(0, value); }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // StartTimer creates the timer, so it is never null here. It is paused around
                // OnClick because a handler may stop or replace it.
                StartTimer();
                _timer.Enabled = false;
                OnClick();
                // The first click fires right away. Repeats start only after Delay ms, then follow
                // every Interval ms.
                _delay = _pressDelay;
                _start = DateTime.UtcNow;
                if (_timer != null)
                    _timer.Enabled = true;
            }
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                StopTimer();
            base.OnMouseUp(e);
        }

        public override void OnMouseLostCapture(MouseEventArgs e)
        {
            StopTimer();
            base.OnMouseLostCapture(e);
        }

        public override void OnMouseEnter(EventArgs e)
        {
            if (_hoverDelay > 0)
            {
                // Hovering starts auto-clicking after HoverDelay ms without a press. A value of 0
                // turns this off.
                _delay = _hoverDelay;
                _start = DateTime.UtcNow;
                StartTimer();
            }
            base.OnMouseEnter(e);
        }

        public override void OnMouseLeave(EventArgs e)
        {
            StopTimer();
            base.OnMouseLeave(e);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself when the element becomes disabled or hidden, or is detached
            // from its host.
            if (!IsEnabled || !IsVisible || HostControl == null)
            {
                StopTimer();
                IsPressed = false;
                return;
            }

            // Ticks keep coming during the delay but are ignored. Example: with a delay of 500 and
            // an interval of 150, the first repeat is on the fourth tick, at about 600 ms.
            if (DateTime.UtcNow.Subtract(_start).TotalMilliseconds > _delay)
            {
                OnClick();
            }
        }

        private void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Tick += _timer_Tick;
                _timer.Interval = _interval;
            }

            // Toggling restarts the countdown for a timer that is already running.
            _timer.Enabled = false;
            _timer.Enabled = true;
        }

        private void StopTimer()
        {
            // Stopping always clears the pressed state, even when no timer exists.
            IsPressed = false;

            if (_timer != null)
            {
                _timer.Enabled = false;
                // The timer is disposed rather than kept. The next start builds a new one with the
                // current Interval.
                _timer.Dispose();
                _timer = null;
            }
        }
    }

    public class CheckButtonElement : ButtonElement
    {
        private CheckState _checkState;
        private int _checkBoxIndex = -1;

        private class CheckBoxImageElement : ContentElement
        {
            public override object GetValue()
            {
                CheckButtonElement parent = Parent as CheckButtonElement;
                // This assumes the parent is a CheckButtonElement.
                return parent.GetCheckboxImage();
            }
        }

        public CheckButtonElement(Style style, params object[] content)
            : base(style, content)
        {
        }

        public CheckButtonElement(Style style) : this(style, null)
        {
        }

        public CheckButtonElement(params object[] content) : this(null, content)
        {
        }

        public CheckButtonElement()
            : this(null, null)
        {
        }

        public Element CheckboxImageElement
        {
            // The index is kept separately from Children. Other inserts or removals can make it
            // point at a different child.
            get { return _checkBoxIndex >= 0 ? Children[_checkBoxIndex] : null; }
        }

        /// <summary>
        /// Indicates the position of the CheckBox
        /// </summary>
        public int CheckBoxIndex
        {
            get { return _checkBoxIndex; }
            set
            {
                if (_checkBoxIndex != value)
                {
                    // The old glyph is removed before the new index is applied, so the new index
                    // counts from the list without it.
                    if (_checkBoxIndex >= 0) Children.RemoveAt(_checkBoxIndex);
                    _checkBoxIndex = value;
                    if (value >= 0) Children.Insert(value, new CheckBoxImageElement());
                }
            }
        }

        public bool Checked
        {
            get { return CheckState != CheckState.Unchecked; }
            set
            {
                if (value != Checked)
                    CheckState = value ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                if (value != _checkState)
                {
                    _checkState = value;
                    OnCheckedChanged();
                }
            }
        }

        /// <summary>
        /// Gets the checkbox image from renderer
        /// </summary>
        public virtual Image GetCheckboxImage(CheckBoxState state)
        {
            return null;
        }

        /// <summary>
        /// Gets the checkbox image from renderer
        /// </summary>
        protected virtual Image GetCheckboxImage()
        {
            int state = (int)CheckBoxState.UncheckedNormal;
            if (!IsEnabled)
                state = (int)CheckBoxState.UncheckedDisabled;
            else if (IsHot)
            {
                state = (int)CheckBoxState.UncheckedHot;
                if ((Control.MouseButtons & MouseButtons.Left) != 0)
                    state = (int)CheckBoxState.UncheckedPressed;
            }
            // Each checked state is the matching unchecked state plus 4 in CheckBoxState, for
            // example UncheckedHot + 4 = CheckedHot. Indeterminate also counts as checked here.
            if (Checked)
                state += 4;

            return GetCheckboxImage((CheckBoxState)state);
        }

        public override void OnMouseLeaveHover(EventArgs e)
        {
            // The pressed look follows the checked state once hover ends.
            IsPressed = Checked;
        }

        /// <summary>
        /// Handles the release of a mouse button over the element.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            // Unlike the base class, this leaves IsPressed alone. OnClick sets it from the new
            // checked state.
            if ((IsPressed) && (e.Button == MouseButtons.Left))
                OnClick();
        }

        public override void OnLostFocus(EventArgs e)
        {
            IsHot = false;
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Space) && (!e.Handled))
            {
                OnClick();
                e.Handled = true;
            }
            if ((e.KeyCode == Keys.Escape) && (!e.Handled))
            {
                IsHot = false;
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        protected override void OnClick()
        {
            // Toggling sets both the checked state and the pressed look. Indeterminate becomes
            // Unchecked, because Checked is true for it.
            Checked = IsPressed = !Checked;
            base.OnClick();
        }

        protected virtual void OnCheckedChanged()
        {
            // The pressed look follows only a full Checked state, not Indeterminate.
            IsPressed = _checkState == CheckState.Checked;
            InvalidateCheckBox();
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            InvalidateCheckBox();
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            InvalidateCheckBox();
        }

        private void InvalidateCheckBox()
        {
            if (_checkBoxIndex > -1)
                Children[_checkBoxIndex].Invalidate();
        }

        public static Image GetCheckedImage(bool isChecked)
        {
            return GetImage(isChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
        }

        /// <summary>
        /// Programmatically creates a check button image.  
        /// Usage example:  myCheckButtonElement.Image = CheckButtonElement.GetImage(...); 
        /// </summary>
        public static Image GetImage(CheckBoxState state = CheckBoxState.CheckedNormal)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // The bitmap matches the glyph size the theme reports for this state.
                Size sz = CheckBoxRenderer.GetGlyphSize(g, state);
                Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    CheckBoxRenderer.DrawCheckBox(bg, Point.Empty, state);
                }
                return bmp;
            }
        }
    }

    public class RadioButtonElement : CheckButtonElement
    {
        public RadioButtonElement(Style style, params object[] content)
            : base(style, content)
        {
        }

        public RadioButtonElement(Style style) : this(style, null)
        {
        }

        public RadioButtonElement(params object[] content) : this(null, content)
        {
        }

        public RadioButtonElement()
            : this(null, null)
        {
        }

        protected override void OnCheckedChanged()
        {
            base.OnCheckedChanged();
            // Checking one radio unchecks its radio siblings under the same parent. Unchecking
            // does not affect the others, and other element types are skipped.
            if (Checked && Parent != null && Parent.HasChildren)
            {
                foreach (object obj in Parent.Children)
                {
                    RadioButtonElement rb = obj as RadioButtonElement;
                    // Setting this radio to true again changes nothing, so the recursion stops,
                    // and unchecked siblings do not recurse.
                    if (rb != null) rb.Checked = rb == this;
                }
            }
        }

        public static Image GetRadioImage(bool isChecked)
        {
            return GetImage(isChecked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal);
        }

        /// <summary>
        /// Programmatically creates a radio button image.  
        /// Usage example:  myRadioButtonElement.Image = RadioButtonElement.GetImage(...); 
        /// </summary>
        public static Image GetImage(RadioButtonState state = RadioButtonState.CheckedNormal)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                Size sz = RadioButtonRenderer.GetGlyphSize(g, state);
                Bitmap bmp = new Bitmap(sz.Width, sz.Height);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    RadioButtonRenderer.DrawRadioButton(bg, Point.Empty, state);
                }
                return bmp;
            }
        }
    }
}
