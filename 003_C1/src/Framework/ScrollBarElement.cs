using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace C1.Framework
{
    /// <summary>
    /// implements a system ScrollBar.
    /// </summary>
    public class ScrollBarElement : StackPanel
    {
        int _min;
        int _max;
        int _value;
        int _smallChange;
        int _largeChange;
        int _pageSize;
        int _trackSize;
        int _docSize;
        int _buttonSize = -1;
        bool _proportionalThumb;
        ScrollCommand _currentCommand = ScrollCommand.None;
        Point _ptDragStart;
        int _valueDragStart;
        float _zoomFactor = 1f;
        bool _smoothScrolling;


        /// <summary>
        /// Creates a new instance of the <see cref="ScrollBarElement"/> class.
        /// </summary>
        /// <param name="style"></param>
        /// <param name="horizontal"></param>
        public ScrollBarElement(Style style, bool horizontal)
            : base(style)
        {
            Orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical;
            _max = 100;
            // -1 makes the line and page increments follow the laid-out page size.
            _smallChange = _largeChange = -1;
            _proportionalThumb = true;
            // The order is fixed as LineUp, PageUp, Thumb, PageDown, LineDown. The button
            // properties, layout and ScrollCommand values all rely on these indices.
            Children.Add(new ScrollBarLineButton());
            Children.Add(new ScrollBarPageButton());
            Children.Add(new ScrollBarThumb());
            Children.Add(new ScrollBarPageButton());
            Children.Add(new ScrollBarLineButton());
            // Sizes are assigned by Layout, so the children must not size themselves
            // automatically.
            foreach (Element child in Children)
                child.SetFlags(ElementFlags.AutoWidth | ElementFlags.AutoHeight, false);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ScrollBarElement"/> class.
        /// </summary>
        /// <param name="style"></param>
        public ScrollBarElement(Style style)
            : this(style, false) { }

        /// <summary>
        /// Creates a new instance of the <see cref="ScrollBarElement"/> class.
        /// </summary>
        /// <param name="horizontal"></param>
        public ScrollBarElement(bool horizontal)
            : this(null, horizontal) { }

        /// <summary>
        /// Creates a new instance of the <see cref="ScrollBarElement"/> class.
        /// </summary>
        public ScrollBarElement()
            : this(null, false) { }


        #region Public Properties

        /// <summary>
        /// min value
        /// </summary>
        public int Minimum
        {
            get { return _min; }
            set
            {
                // Minimum is clamped so it never exceeds Maximum, and Value is then pulled back
                // into the new range.
                value = Math.Min(_max, value);
                if (value != _min)
                {
                    _min = value;
                    SetDirty();
                    Invalidate();
                    Value = Math.Max(Value, Minimum);
                }
            }
        }

        /// <summary>
        /// max value.
        /// </summary>
        public int Maximum
        {
            get { return _max; }
            set
            {
                // Maximum is clamped so it never falls below Minimum, and Value is then pulled
                // back into the new range.
                value = Math.Max(_min, value);
                if (value != _max)
                {
                    _max = value;
                    SetDirty();
                    Invalidate();
                    Value = Math.Min(Value, Maximum);
                }
            }
        }

        /// <summary>
        /// current value
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                // Value is always kept within [Minimum, Maximum]. ValueChanged fires only when the
                // clamped value differs from the old one.
                value = Math.Min(_max, Math.Max(_min, value));
                if (value != _value)
                {
                    _value = value;
                    SetDirty();
                    Invalidate();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the line increment. -1 defaults to a tenth of the page size.
        /// </summary>
        public int SmallChange
        {
            get { return _smallChange; }
            set
            {
                _smallChange = value;
            }
        }


        /// <summary>
        /// Gets or sets the increment for ScrollUp and ScrollDown. -1 defaults to the page size.
        /// </summary>
        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                _largeChange = value;
            }
        }

        /// <summary>
        /// determines whether the thumb should be proportional in size to the document size. 
        /// </summary>
        public bool ProportionalThumb
        {
            get { return _proportionalThumb; }
            set
            {
                if (value != _proportionalThumb)
                {
                    _proportionalThumb = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// allows scaling up the scrollbar element (helpful for touch displays).
        /// </summary>
        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if (value != _zoomFactor)
                {
                    _zoomFactor = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// the (line) up button
        /// </summary>
        public ScrollBarLineButton LineUpButton { get { return Children[0] as ScrollBarLineButton; } }

        /// <summary>
        /// the page up button
        /// </summary>
        public ScrollBarPageButton PageUpButton { get { return Children[1] as ScrollBarPageButton; } }

        /// <summary>
        /// the thumb
        /// </summary>
        public ScrollBarThumb Thumb { get { return Children[2] as ScrollBarThumb; } }

        /// <summary>
        /// the page down button
        /// </summary>
        public ScrollBarPageButton PageDownButton { get { return Children[3] as ScrollBarPageButton; } }

        /// <summary>
        /// the (line) down button
        /// </summary>
        public ScrollBarLineButton LineDownButton { get { return Children[4] as ScrollBarLineButton; } }

        /// <summary>
        /// determines the size of the buttons.
        /// if set to a value greater than 0, this size value is used to compute the position / size of the buttons.
        /// </summary>
        /// <remarks>
        /// if the ButtonSize is zero, the default rule creates square buttons of the scroll bar's width / height.
        /// if ButtonSize set to a value greater than 0, it is used instead.
        /// </remarks>
        public int ButtonSize
        {
            get { return _buttonSize; }
            set
            {
                if (_buttonSize != value)
                {
                    _buttonSize = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// gets / sets whether the scroll bar should smootly scroll when a scroll button is clicked
        /// or the mouse wheel is turned.
        /// </summary>
        public bool SmoothScrolling
        {
            get { return _smoothScrolling; }
            set { _smoothScrolling = value; }
        }


        #endregion. Public Properties
        #region Public Events

        /// <summary>
        /// raised whenever the Value property has changed.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// called when the <see cref="ValueChanged"/> event should be raised.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// raised when whenever the Hot (hover) state changes.
        /// </summary>
        public event EventHandler HotChanged;
        /// <summary>
        /// called when the <see cref="HotChanged"/> event should be raised.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected void OnHotChanged(EventArgs e)
        {
            if (HotChanged != null)
            {
                HotChanged(this, e);
            }
        }

        #endregion

        #region Scroll Bar Overrides
        /// <summary>
        /// performs a layout of the scrollbar.
        /// resizes the sub elements of the scroll bar depending on
        /// its current size and the extents parameters.
        /// </summary>
        /// <param name="g">The Graphics used to paint the scroll bar.</param>
        public override void Layout(System.Drawing.Graphics g)
        {
            if (IsDirty)
            {
                bool horizontal = Orientation == Orientation.Horizontal;
                int thskb = horizontal
                    ? SystemInformation.HorizontalScrollBarHeight
                    : SystemInformation.VerticalScrollBarWidth;

                if (_zoomFactor != 1f)
                {
                    // The system thickness is scaled by the zoom factor and rounded to the nearest
                    // pixel.
                    thskb = (int)(thskb * _zoomFactor + .5f);
                }

                Rectangle rc = new Rectangle(0, 0, thskb, thskb);
                rc = RenderStyle.Inflate(rc);

                if (horizontal)
                {
                    // The length of 100 is a placeholder; only the thickness is fixed here, and
                    // ContentBounds supplies the actual length.
                    SetSize(100, rc.Height);
                    rc = ContentBounds;
                    int[] wid = GetElementSizes(rc.Width, thskb);
                    if (!RightToLeft)
                    {
                        /* do not change order of children !
                         * 0: LineUp button
                         * 1: PageUp button
                         * 2: Thumb
                         * 3: PageDown button
                         * 4: LineDown button
                         */

                        for (int i = 0; i < 5; i++)
                        {
                            rc.Width = wid[i];
                            Children[i].Bounds = rc;
                            rc.X = rc.Right;
                        }
                    }
                    else
                    {
                        /* do not change order of children !
                         * 0: LineUp button
                         * 1: PageUp button
                         * 2: Thumb
                         * 3: PageDown button
                         * 4: LineDown button
                         */

                        rc.X += rc.Width;
                        // Right-to-left lays out children from the right edge leftwards, keeping
                        // the same child order, so LineUp ends up rightmost.
                        for (int i = 0; i < 5; i++)
                        {
                            int w = wid[i];
                            rc.X -= w;
                            rc.Width = w;
                            Children[i].Bounds = rc;
                        }
                    }
                }
                else
                {
                    SetSize(rc.Width, 100);
                    rc = ContentBounds;
                    int[] hgt = GetElementSizes(rc.Height, thskb);
                    /* do not change order of children !
                     * 0: LineUp button
                     * 1: PageUp button
                     * 2: Thumb
                     * 3: PageDown button
                     * 4: LineDown button
                     */
                    for (int i = 0; i < 5; i++)
                    {
                        rc.Height = hgt[i];
                        Children[i].Bounds = rc;
                        rc.Y = rc.Bottom;
                    }
                }

                // layout child elements
                foreach (Element child in Children)
                    if (child.IsDirty)
                        child.Layout(g);

                SetDirty(false);
            }
        }

        /// <summary>
        /// update the scrollbar state, e.g. hot, etc.
        /// </summary>
        /// <param name="oldFlags">old </param>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            // XOR fires the event only when the hot state actually flipped.
            if (IsHot ^ (oldFlags & ElementFlags.Hot) == ElementFlags.Hot)
                OnHotChanged(EventArgs.Empty);
        }

        #endregion

        internal void OnScrollElementClick(Element e)
        {
            // Negative LargeChange or SmallChange mean "use the default": the page is the laid-out
            // bar length, and a line is a tenth of the page but at least 1.
            int pageSize = _largeChange >= 0 ? _largeChange : _pageSize;
            int smallChange = _smallChange >= 0 ? _smallChange : Math.Max(1, pageSize / 10);
            // The child's index doubles as the command, which depends on the fixed child order set
            // in the constructor.
            _currentCommand = (ScrollCommand)Children.IndexOf(e);
            try
            {
                switch (_currentCommand)
                {
                    case ScrollCommand.LineUp: SetValue(Value - smallChange); break;// both mouse and keyboard
                    case ScrollCommand.PageUp: SetValue(Value - pageSize); break; // both mouse and keyboard
                    case ScrollCommand.PageDown: SetValue(Value + pageSize); break; // both mouse and keyboard
                    case ScrollCommand.LineDown: SetValue(Value + smallChange); break; // both mouse and keyboard
                }
            }
            finally { _currentCommand = ScrollCommand.None; }
        }


        internal void SetValue(int newValue)
        {
            if (SmoothScrolling)
            {
                var oldValue = Value;
                for (float t = 0.05f; t < 1.00f; t += 0.05f)
                {
                    // Ease-in/ease-out curve 3t^2 - 2t^3: it runs from 0 to 1 with zero slope at
                    // both ends. E.g. t = 0.5 gives 0.5.
                    var ti = 1.5f * (2 * t * t - 4.0f / 3.0f * t * t * t);

                    var val = (int)(oldValue + (newValue - oldValue) * ti);
                    if (val != Value)
                    {
                        Value = val;
                        // Forces a synchronous repaint so each intermediate step is actually seen
                        // before the next one.
                        HostControl.Update();
                    }
                }
            }

            // Setting the final value after the loop guarantees the exact target, because the loop
            // stops short of t = 1 and truncates each step.
            Value = newValue;
        }

        internal void OnThumbDragBegin()
        {
            _ptDragStart = Control.MousePosition;
            _valueDragStart = Value;
        }

        internal void OnThumbDrag()
        {
            Point ptCurrent = Control.MousePosition;
            // In right-to-left horizontal mode the bar is mirrored, so moving the mouse left
            // increases the value.
            int delta = Orientation == Orientation.Horizontal
                ? RightToLeft ? _ptDragStart.X - ptCurrent.X : ptCurrent.X - _ptDragStart.X
                : ptCurrent.Y - _ptDragStart.Y;
            _currentCommand = ScrollCommand.Thumb;
            try
            {
                // A drag maps pixel movement to value through docSize / trackSize, always measured
                // from the position where the drag began, so rounding errors do not build up. The
                // Value setter clamps the result to the range.
                Value = (_valueDragStart + (int)((float)(delta * _docSize) / _trackSize));
            }
            finally { _currentCommand = ScrollCommand.None; }
        }

        internal void OnThumbDragEnd()
        {
        }
        internal void DrawArrowButton(Graphics g, Rectangle r, ScrollBarLineButton e)
        {
            if (Application.RenderWithVisualStyles)
            {
                // The arrow state is first reduced to 0 to 3 and then moved by a per-direction
                // offset into ScrollBarArrowButtonState. Right-to-left swaps the left and right
                // offsets.
                ScrollBarArrowButtonState state = (ScrollBarArrowButtonState)(GetScrollBarState(e) - (int)ScrollBarState.Normal);
                if (Orientation == Orientation.Horizontal)
                    if (RightToLeft)
                        state += (e == LineUpButton ? 13 : 9);
                    else
                        state += (e == LineUpButton ? 9 : 13);
                else
                    state += (e == LineUpButton ? 1 : 5);
                System.Windows.Forms.ScrollBarRenderer.DrawArrowButton(g, r, state);
            }
            else
            {
                ScrollButton sb;
                if (Orientation == Orientation.Horizontal)
                    if (RightToLeft)
                        sb = e == LineUpButton ? ScrollButton.Right : ScrollButton.Left;
                    else
                        sb = e == LineUpButton ? ScrollButton.Left : ScrollButton.Right;
                else
                    sb = e == LineUpButton ? ScrollButton.Up : ScrollButton.Down;

                ControlPaint.DrawScrollButton(g, r, sb, e.IsEnabled ? e.IsPressed ? ButtonState.Pushed : ButtonState.Normal : ButtonState.Inactive);
            }
        }

        internal void DrawPageButton(Graphics g, Rectangle r, ScrollBarPageButton e)
        {
            if (Application.RenderWithVisualStyles)
            {
                ScrollBarState state = GetScrollBarState(e);
                if (Orientation == Orientation.Horizontal)
                {
                    if (e == PageUpButton)
                        System.Windows.Forms.ScrollBarRenderer.DrawLeftHorizontalTrack(g, r, state);
                    else
                        System.Windows.Forms.ScrollBarRenderer.DrawRightHorizontalTrack(g, r, state);
                }
                else
                {
                    if (e == PageUpButton)
                        System.Windows.Forms.ScrollBarRenderer.DrawUpperVerticalTrack(g, r, state);
                    else
                        System.Windows.Forms.ScrollBarRenderer.DrawLowerVerticalTrack(g, r, state);
                }
            }
            else
            {
                g.FillRectangle(e.IsPressed ? SystemBrushes.ControlDark : SystemBrushes.Control, r);
            }
        }

        internal void DrawThumb(Graphics g, Rectangle r, ScrollBarThumb e)
        {
            if (Application.RenderWithVisualStyles)
            {
                ScrollBarState state = GetScrollBarState(e);
                if (Orientation == Orientation.Horizontal)
                {
                    // Very small thumbs are not drawn, and the grip is drawn only once there is
                    // room for it.
                    if (r.Width > 4)
                    {
                        System.Windows.Forms.ScrollBarRenderer.DrawHorizontalThumb(g, r, state);
                        if (r.Width > 9)
                            System.Windows.Forms.ScrollBarRenderer.DrawHorizontalThumbGrip(g, r, state);
                    }
                }
                else
                {
                    if (r.Height > 4)
                    {
                        System.Windows.Forms.ScrollBarRenderer.DrawVerticalThumb(g, r, state);
                        if (r.Height > 9)
                            System.Windows.Forms.ScrollBarRenderer.DrawVerticalThumbGrip(g, r, state);
                    }
                }
            }
            else
            {
                ControlPaint.DrawButton(g, r, ButtonState.Normal);
            }
        }

        #region Helpers
        int[] GetElementSizes(int scrollBarSize, int buttonSize)
        {
            if (ButtonSize > 0)
            {
                buttonSize = ButtonSize;
            }
            // If the bar is too short for two full buttons, each button gets half the length and
            // nothing remains for the track or thumb.
            if (scrollBarSize < 2 * buttonSize)
            {
                buttonSize = scrollBarSize / 2;
            }

            _pageSize = scrollBarSize;
            int thumbSize = buttonSize;
            // A disabled bar draws no thumb, and _docSize and _trackSize keep the values from the
            // last enabled layout.
            if (!Enabled)
            {
                thumbSize = 0;
            }
            else if (_proportionalThumb)
            {
                // With a proportional thumb, the document spans the value range plus one page, so
                // the thumb fills trackSize * pageSize / docSize. E.g. track 160, page 200, range
                // 0..100 gives 160 * 200 / 300 = 106.
                _docSize = _max - _min + _pageSize;
                _trackSize = scrollBarSize - 2 * buttonSize;
                thumbSize = (_trackSize * _pageSize) / _docSize;
                int minThumbSize = Orientation == Orientation.Horizontal
                    ? SystemInformation.HorizontalScrollBarThumbWidth
                    : SystemInformation.VerticalScrollBarThumbHeight;

                // The thumb is kept at least as big as the system minimum but never bigger than
                // the track. If fewer than 4 pixels are left it is hidden altogether.
                if (thumbSize < minThumbSize)
                {
                    thumbSize = Math.Min(minThumbSize, _trackSize);
                    // An enlarged thumb moves over the track minus its own size across the value range.
                    _docSize = _max - _min;
                    _trackSize = Math.Max(1, _trackSize - thumbSize);
                    if (thumbSize < 4)
                    {
                        thumbSize = 0;
                    }
                }
            }
            else
            {
                // Without a proportional thumb, the thumb has a fixed size (the button size, or
                // the style's back image), and the track it moves over excludes that size.
                _docSize = _max - _min;
                if (Thumb.Style != null)
                {
                    Image thumbImage = Thumb.Style.BackImage;
                    if (thumbImage != null)
                        thumbSize = Orientation == Orientation.Horizontal
                            ? thumbImage.Width
                            : thumbImage.Height;
                }
                _trackSize = scrollBarSize - 2 * buttonSize - thumbSize;
            }


            int[] result = new int[5];
            result[0] = buttonSize;
            result[0 + 4] = buttonSize;
            result[2] = thumbSize;
            int remain = scrollBarSize - 2 * buttonSize - thumbSize;
            // Page-up size is the share of the free track proportional to the value's position in
            // the range. E.g. remain 60, min 0, max 100, value 25 gives 15. Math.Max(1, ...)
            // avoids dividing by zero when min equals max.
            result[1] = remain * (_value - _min) / Math.Max(1, _max - _min);
            result[3] = remain - result[1];
            int grandTotal = 0;
            for (int i = 0; i < 5; i++)
            {
                grandTotal += result[i];
            }
            // Any rounding shortfall is added to the page-down area so the five sizes always add
            // up to the full bar length.
            result[3] += (scrollBarSize - grandTotal);
            return result;
        }

        ScrollBarState GetScrollBarState(Element e)
        {
            return e.IsPressed
                ? ScrollBarState.Pressed
                : e.IsHot
                ? ScrollBarState.Hot
                : !e.IsEnabled
                ? ScrollBarState.Disabled
                : ScrollBarState.Normal;
        }

        #endregion

        #region Internal Enums

        internal enum ScrollCommand
        {
            None = -1,
            LineUp = 0,
            PageUp = 1,
            Thumb = 2,
            PageDown = 3,
            LineDown = 4
        }

        #endregion

        #region ScrollBarElement.ScrollBarLineButton

        /// <summary>
        /// implements a repeating scroll bar line button.
        /// </summary>
        public class ScrollBarLineButton : RepeatButtonElement
        {
            /// <summary>
            /// initialize a new ScrollBarLineButton instance.
            /// </summary>
            public ScrollBarLineButton()
            {
                Interval = 50;
            }

            /// <summary>
            /// renders the repeat button onto the given grpahics, onto the given bounds.
            /// </summary>
            /// <param name="g">The graphics object used to paint the element.</param>
            /// <param name="r">The screen coordinates of the element.</param>
            public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle r)
            {
                if (this.Style != null)
                {
                    base.Render(g, r);
                }
                else
                {
                    (Parent as ScrollBarElement).DrawArrowButton(g, r, this);
                }
            }

            /// <summary>
            /// called when the state of the element changes.
            /// invalidates the repeat button element to repaint it.
            /// </summary>
            /// <param name="oldFlags">Old state flags</param>
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                Invalidate();
            }

            /// <summary>
            /// called when the repeat button element is clicked.
            /// forwards the click to the ScrollBarElement instance.
            /// </summary>
            protected override void OnClick()
            {
                (Parent as ScrollBarElement).OnScrollElementClick(this);
                base.OnClick();
            }
        }

        #endregion

        #region ScrollBarElement.ScrollBarPageButton


        /// <summary>
        /// implements a repeating scroll bar page button.
        /// </summary>
        public class ScrollBarPageButton : RepeatButtonElement
        {
            /// <summary>
            /// initialize a ScrollBarPageButton instance.
            /// </summary>
            public ScrollBarPageButton()
            { }

            /// <summary>
            /// renders the repeat button onto the given grpahics, onto the given bounds.
            /// </summary>
            /// <param name="g">The graphics object used to paint the element.</param>
            /// <param name="r">The screen coordinates of the element.</param>
            public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle r)
            {
                if (this.Style != null)
                {
                    base.Render(g, r);
                }
                else
                {
                    (Parent as ScrollBarElement).DrawPageButton(g, r, this);
                }
            }

            /// <summary>
            /// called when the state of the element changes.
            /// invalidates the repeat button element to repaint it.
            /// </summary>
            /// <param name="oldFlags">Old state flags</param>
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                Invalidate();
            }

            /// <summary>
            /// called when the repeat button element is clicked.
            /// forwards the click to the ScrollBarElement instance.
            /// </summary>
            protected override void OnClick()
            {
                ScrollBarElement sbe = Parent as ScrollBarElement;
                bool horizontal = sbe.Orientation == Orientation.Horizontal;
                var hostCtrl = HostControl;
                var view = hostCtrl as IView;
                // Clicks are processed only when the host is an IView, because thumb bounds are
                // needed to test the pointer.
                if (view != null)
                {
                    Point pt = hostCtrl.PointToClient(Control.MousePosition);
                    Rectangle rcThumb = view.GetBounds(sbe.Thumb);
                    ScrollBarElement.ScrollCommand scrollCommand = (ScrollBarElement.ScrollCommand)sbe.Children.IndexOf(this);
                    bool rtl = RightToLeft;
                    if (scrollCommand == ScrollBarElement.ScrollCommand.PageUp)
                    {
                        // A repeating page button keeps firing while the mouse is held down. Once
                        // the thumb reaches the pointer, further clicks are ignored so the thumb
                        // does not overshoot.
                        if (!horizontal && pt.Y >= rcThumb.Top || horizontal && rtl && pt.X < rcThumb.Right || horizontal && !rtl && pt.X >= rcThumb.Left)
                        {
                            return;
                        }
                    }
                    else if (scrollCommand == ScrollBarElement.ScrollCommand.PageDown)
                    {
                        if (!horizontal && pt.Y < rcThumb.Bottom || horizontal && !rtl && pt.X < rcThumb.Right || horizontal && rtl && pt.X >= rcThumb.Left)
                        {
                            return;
                        }
                    }

                    sbe.OnScrollElementClick(this);
                    base.OnClick();
                }
            }
        }

        #endregion
        #region ScrollBarElement.ScrollBarThumb

        /// <summary>
        /// implements a scroll bar thumb.
        /// </summary>
        /// <remarks>
        /// specific behaviors, e.g. drag. but mostly visually displays the value of a DockableElement instance.
        /// </remarks>
        public class ScrollBarThumb : ImageElement
        {
            /// <summary>
            /// initialize a new ScollBarThumb instance.
            /// </summary>
            public ScrollBarThumb()
            {
                HitTestable = true;
            }

            /// <summary>
            /// called when the mouse is pressed within the client area of the thumb
            /// </summary>
            /// <param name="e">The mouse tracking event arguments.</param>
            public override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    (Parent as ScrollBarElement).OnThumbDragBegin();
                }
                base.OnMouseDown(e);
            }

            /// <summary>
            /// called when the mouse is released after being pressed over the client area of the thumb.
            /// </summary>
            /// <param name="e">The mouse tracking event arguments.</param>
            public override void OnMouseUp(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    (Parent as ScrollBarElement).OnThumbDragEnd();
                }
                base.OnMouseUp(e);
            }

            /// <summary>
            /// called when the thumb lost the mouse capture.
            /// makes sure the OnMouseUp() method is called.
            /// </summary>
            /// <param name="e">The mouse tracking event arguments.</param>
            public override void OnMouseLostCapture(MouseEventArgs e)
            {
                // Losing capture ends the drag the same way a mouse-up does.
                OnMouseUp(e);
            }

            /// <summary>
            /// called when the mouse moves over the thumb.
            /// in turn forwards the call to the ScrollBarElement instance.
            /// </summary>
            /// <param name="e">The mouse tracking event arguments.</param>
            public override void OnMouseMove(MouseEventArgs e)
            {
                // A bit test is used so the drag continues even when other buttons are also held.
                if ((e.Button & MouseButtons.Left) != 0)
                {
                    (Parent as ScrollBarElement).OnThumbDrag();
                }
                base.OnMouseMove(e);
            }

            /// <summary>
            /// renders the thumb onto the screen.
            /// </summary>
            /// <param name="g">The graphics object used to paint the element.</param>
            /// <param name="r">The screen coordinates of the element.</param>
            public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle r)
            {
                if (Style != null)
                {
                    base.Render(g, r);
                }
                else
                {
                    (Parent as ScrollBarElement).DrawThumb(g, r, this);
                }
            }

            /// <summary>
            /// called when the state of the element changes.
            /// redraws the element.
            /// </summary>
            /// <param name="oldFlags">Old state flags.</param>
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                Invalidate();
            }
        }
        #endregion
    }
}
