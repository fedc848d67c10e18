namespace C1.Win.SuperTooltip
{
    using C1.Framework;
    using C1.Framework.Html;
    using C1.Win.Localization;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using HtmlElement = C1.Framework.Html.HtmlElement;

    /// <summary>
    /// The base class for the <see cref="C1SuperLabel"/> and <see cref="C1SuperTooltipLabel"/>.
    /// </summary>
    /// <remarks>
    /// Works like standard label, but provides enhanced functionality.
    /// </remarks>
    [ToolboxItem(false)]
    [DefaultProperty("Text")]
    [DefaultBindingProperty("Text")]
    public class C1SuperLabelBase : System.Windows.Forms.Control
    {
        // inner element (this is the content of the label).
        private HtmlElement _htmlElement = null;

        // style: border
        private BorderStyle _borderStyle = BorderStyle.None;

        // style: background
        private Image _bkImage = null;
        private BackgroundImageLayout _bkImageLayout;

        // expose images
        private ImageCollection _images;

        private bool _updatingCursor;
        private Cursor _userCursor;

        // animate images
        private Timer _animationTimer;
        private int _animationFrameIndex;

        // lazy-initialized renderer
        private HtmlRenderer _htmlRenderer;

        /// <summary>
        /// Occurs after the user clicks a hyperlink in the label.
        /// </summary>
        [C1Description(typeof(Strings), "SL.LinkClicked", "Occurs after the user clicks a hyperlink in the label.")]
        public event C1SuperLabelLinkClickedEventHandler LinkClicked;

        #region Ctor

        /// <summary>
        /// Initializes a new instance of <see cref="C1SuperLabelBase"/>
        /// </summary>
        public C1SuperLabelBase()
        {
            _images = new ImageCollection(this);
            _images.CollectionChanged += new NotifyCollectionChangedEventHandler(_images_CollectionChanged);

            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // By default, the control does not have AutoSize set to true.
            AutoSize = false;

            // By default, the control has the BackgroundImageLayout property set to TileStretch.
            this.BackgroundImageLayout = BackgroundImageLayout.TileStretch;

            // set label style for the first time
            UpdateLabelStyle(StyledProp.All);

            // initialize user cursor
            _userCursor = Cursor;
        }
        #endregion

        #region Style properties
        /// <summary>
        /// Gets or sets the type of border around the control.
        /// </summary>
        [C1Description(typeof(Strings), "SL.BorderStyle", "Gets or sets the type of border around the control.")]
        [C1Category(typeof(Strings), "Appearance")]
        [DefaultValue(BorderStyle.None)]
        [Browsable(true)]
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (_borderStyle == value)
                {
                    return;
                }

                // change value and refresh view
                _borderStyle = value;
                // UpdateStyles re-reads CreateParams, which is where the border bits live, so a
                // new BorderStyle only takes effect on the window after this call.
                this.UpdateStyles();
                // The border changes the gap between Size and ClientSize, so an auto-sized label
                // must be measured again.
                UpdateControlSize();
            }
        }

        /// <summary>
        /// Gets a collection of images that may be shown in the label.
        /// </summary>
        [C1Description(typeof(Strings), "SL.Images", "Gets a collection of images that may be shown in the label.")]
        [C1Category(typeof(Strings), "Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageCollection Images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;
            }
        }

        [C1Description(typeof(Strings), "SL.UseMnemonic", "Gets or sets whether ampersands (&) are used to indicate the next character is a hot key.")]
        [C1Category(typeof(Strings), "Appearance")]
        public bool UseMnemonic
        {
            get
            {
                return _useMnemonic;
            }
            set
            {
                if (_useMnemonic != value)
                {
                    _useMnemonic = value;
                    UpdateLabelStyle(StyledProp.UseMnemonic);
                }
            }
        }
        private bool _useMnemonic = true;
        #endregion

        // raises the LinkClicked event
        /// <summary>
        /// Raises the <see cref="LinkClicked"/> event.
        /// </summary>
        /// <param name="e">A LinkClickedEventArgs that contains the event data</param>
        protected virtual void OnLinkClicked(C1SuperLabelLinkClickedEventArgs e)
        {
            if (this.LinkClicked != null)
                this.LinkClicked(this, e);
        }

        /// <summary>
        /// Gets the preferred width and height of the content.
        /// </summary>
        public Size Measure()
        {
            // we are using the whole available width, so, we'll measure using unlimited width  
            // and defer layouting to draw method
            using (Graphics graphics = CreateGraphics())
            {
                HtmlElement element = _htmlElement;
                // -1 in both dimensions means unlimited, so the size that comes back is the
                // content's natural single-layout size.
                element.Width = element.Height = -1;
                element.Layout(graphics);
                return element.Size;
            }
        }

        /// <summary>
        /// Gets the preferred width and height of the content.
        /// </summary>
        /// <param name="width">Maximum allowed width.</param>
        public Size Measure(int width)
        {
            using (Graphics graphics = CreateGraphics())
            {
                HtmlElement element = _htmlElement;
                // Only the width is fixed here, so text wraps and the returned height grows to
                // fit, e.g. width 100 may yield 100x48.
                element.Width = width;
                element.Height = -1;
                element.Layout(graphics);
                return element.Size;
            }
        }

        /// <summary>
        /// Draws content to specified <see cref="System.Drawing.Graphics"/> object.
        /// </summary>
        /// <param name="g"><see cref="System.Drawing.Graphics"/> object to draw to.</param>
        /// <param name="bounds">Area to draw content in.</param>
        public void DrawToGraphics(Graphics g, Rectangle bounds)
        {
            float dpi = 0;
            using (Graphics graphics = CreateGraphics())
            {
                dpi = graphics.DpiX;
            }
            // The element is laid out at screen DPI, so it can render straight onto a surface with
            // the same DPI; any other surface, such as a printer, goes through the renderer path.
            if (g.DpiX == dpi)
            {
                Region originalClip = g.Clip;
                g.IntersectClip(bounds);
                HtmlElement element = _htmlElement;
                element.Width = bounds.Width;
                element.Height = bounds.Height;
                element.Render(g, bounds);
                // Resets to unlimited size so later measuring and auto-sizing are not held to the
                // bounds used for this drawing.
                element.Width = element.Height = -1;
                // Restores the caller's clip, which IntersectClip narrowed to the bounds.
                g.Clip = originalClip;
            }
            else
            {
                DrawToGraphics(g, bounds, 0);
            }
        }

        /// <summary>
        /// Draws content to specified <see cref="System.Drawing.Graphics"/> object.
        /// </summary>
        /// <param name="g"><see cref="System.Drawing.Graphics"/> object to draw to.</param>
        /// <param name="bounds">Area to draw content in.</param>
        /// <param name="offset">First line of text to draw in a row.</param>
        public int DrawToGraphics(Graphics g, RectangleF bounds, int offset)
        {
            // Falls back to black when the element has no style; the layout below needs a brush
            // either way.
            Brush brush = (this._htmlElement.Style != null && this._htmlElement.Style != null ?
                this._htmlElement.Style.ForeBrush : Brushes.Black);
            // This path uses a separate renderer that breaks the text into lines at the target
            // width, so content can be split across pages.
            this.HtmlRenderer.Layout(this.Text, this.Font, brush, bounds.Width);

            int lineBottom;
            // lineBottom is where the last fully drawn line ends, and the caller passes it back as
            // offset to draw the next part.
            Image img = this.HtmlRenderer.GetImage(bounds, offset, out lineBottom);

            g.DrawImage(img, bounds);

            // int.MaxValue tells the caller that all content has been drawn and no further call is
            // needed.
            if (lineBottom >= this.HtmlRenderer.Height)
                return int.MaxValue;

            return lineBottom;
        }

        // create or reset renderer when needed (not always used)
        private HtmlRenderer HtmlRenderer
        {
            get
            {
                if (_htmlRenderer == null)
                {
                    _htmlRenderer = new C1.Framework.Html.HtmlRenderer();
                    // The RTL flag is read only when the renderer is created; ApplyStyle clears
                    // the field so a RightToLeft change gets a new renderer.
                    _htmlRenderer.Rtl = (this.RightToLeft == RightToLeft.Yes);
                }
                return _htmlRenderer;
            }
        }

        /// <summary>
        /// Gets the inner <see cref="HtmlElement"/> object.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object GetInnerElement()
        {
            return this._htmlElement;
        }

        /// <summary>
        /// Raises the RightToLeftChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            UpdateLabelStyle(StyledProp.RightToLeft);
            base.OnRightToLeftChanged(e);
        }

        #region Layout properties
        /// <summary>
        /// Gets or sets a value indicating whether the control is automatically resized to display its entire contents.
        /// </summary>
        [C1Description(typeof(Strings), "SL.AutoSize", "Gets or sets a value indicating whether the control is automatically resized to display its entire contents.")]
        [C1Category(typeof(Strings), "Layout")]
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                if (base.AutoSize != value)
                {
                    base.AutoSize = value;
                    UpdateControlSize();
                }
            }
        } 
        #endregion

        #region Hide base class properties

        #region Appearance

        // background image

        /// <summary>
        /// Gets or sets the background image layout as defined in the BackgroundImageLayout enumeration.
        /// </summary>
        [C1Description(typeof(Strings), "SL.BackgroundImageLayout", "Gets or sets the background image layout as defined in the BackgroundImageLayout enumeration.")]
        [C1Category(typeof(Strings), "Appearance")]
        [DefaultValue(BackgroundImageLayout.TileStretch)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public BackgroundImageLayout BackgroundImageLayout
        {
            get
            {
                return _bkImageLayout;
            }
            set
            {
                if (value != this._bkImageLayout)
                {
                    this._bkImageLayout = value;
                    UpdateLabelStyle(StyledProp.BackgroundImageLayout);
                    this.OnBackgroundImageLayoutChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Gets or sets the background image displayed in the control.
        /// </summary>
        [C1Description(typeof(Strings), "SL.BackgroundImage", "Gets or sets the background image displayed in the control.")]
        [C1Category(typeof(Strings), "Appearance")]
        [DefaultValue(null)]
        [Browsable(true)]
        public Image BackgroundImage
        {
            get
            {
                return _bkImage;
            }
            set
            {
                if (this._bkImage != value)
                {
                    this._bkImage = value;
                    UpdateLabelStyle(StyledProp.BackgroundImage | StyledProp.BackgroundImageLayout);
                    this.OnBackgroundImageChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #endregion

        #region Event Overrides

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = this.ClientRectangle;

            rect.X += this.Padding.Left;
            rect.Y += this.Padding.Top;
            rect.Width -= this.Padding.Left + this.Padding.Right;
            rect.Height -= this.Padding.Top + this.Padding.Bottom;

            // Only the width is fixed, so the content wraps to the padded client area while its
            // height stays free.
            _htmlElement.Width = rect.Width;
            _htmlElement.Render(e.Graphics, rect);

            base.OnPaint(e);
        }

        /// <summary>
        /// Gets a value indicating whether a control's mnemonic has been invoked.
        /// </summary>
        /// <param name="charCode">The argument caller supplies to determine whether the control's mnemonic has been invoked.</param>
        /// <returns>true if the control's mnemonic has been invoked; otherwise, false.</returns>
        protected override bool ProcessMnemonic(char charCode)
        {
            // Perform activation only if control is on enabled path in hierarchy
            if (CanProcessMnemonic(this))
            {
                if (IsMnemonic(charCode, Text))
                {
                    Control parent = Parent;
                    if (parent != null)
                    {
                        // we are testing parent, so no recursion here
                        if (parent.SelectNextControl(this, true, false, true, false) && !parent.ContainsFocus)
                        {
                            parent.Focus();
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data</param>
        protected override void OnTextChanged(System.EventArgs e)
        {
            this.UpdateText();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Raises the BackColorChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data</param>
        protected override void OnBackColorChanged(EventArgs e)
        {
            UpdateLabelStyle(StyledProp.BackColor);
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Raises the ForeColorChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data</param>
        protected override void OnForeColorChanged(EventArgs e)
        {
            UpdateLabelStyle(StyledProp.ForeColor);
            base.OnForeColorChanged(e);
        }

        /// <summary>
        /// Raises the FontChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data</param>
        protected override void OnFontChanged(EventArgs e)
        {
            UpdateLabelStyle(StyledProp.Font);
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.OnSizeChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // ApplyStyle runs after the resize so the new element is created with the new Width.
            UpdateControlSize();
            base.OnSizeChanged(e);
            ApplyStyle(this.GetOrCreateStyle());
        }

        /// <summary>
        /// Raises the PaddingChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            UpdateControlSize();
            base.OnPaddingChanged(e);
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Check if user has clicked a link
            if (this.Enabled)
            {
                // Hit tests use content coordinates, so the control padding that OnPaint added is
                // taken off.
                Point pos = new Point(e.X - this.Padding.Left, e.Y - this.Padding.Top);
                Element element = _htmlElement.HitTest(pos);
                if (element != null && element.Parent != null)
                {
                    ElementList list = element.Parent.Children;
                    // Walks back through earlier siblings to find the nearest hyperlink marker
                    // before the clicked element.
                    for (int i = list.IndexOf(element); i >= 0; i--)
                    {
                        HyperlinkElement he = list[i] as HyperlinkElement;
                        if (he != null)
                        {
                            // An end marker comes first, so the click falls outside any open link
                            // and is ignored.
                            if (!he.Start) break; // end of some element (not a hyperlink)
                            // hyperlink!
                            C1SuperLabelLinkClickedEventArgs ea = new C1SuperLabelLinkClickedEventArgs(e.Button, he.HRef, he.Target);
                            OnLinkClicked(ea);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the MouseMove event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.Enabled)
            {
                Cursor cursor = null;
                Point point = new Point(e.X - this.Padding.Left, e.Y - this.Padding.Top);
                // Goes up through the parents until some element defines a cursor; the innermost
                // one wins.
                for (Element e2 = _htmlElement.HitTest(point); e2 != null; e2 = e2.Parent)
                {
                    Cursor elementCursor = e2.RenderStyle.Cursor;
                    if (elementCursor != null)
                    {
                        cursor = elementCursor;
                        break;
                    }
                }

                // Flags the change as internal so OnCursorChanged does not store the link cursor
                // as the user's cursor.
                _updatingCursor = true;
                if (cursor != null)
                {
                    this.Cursor = cursor;
                }
                else if (this.Cursor != _userCursor)
                {
                    this.Cursor = _userCursor;
                }
                _updatingCursor = false;
            }
        }

        /// <summary>
        /// Raises the CursorChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data</param>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            // Only cursors set from outside are remembered, to be restored when the mouse leaves a
            // link.
            if (!_updatingCursor)
            {
                _userCursor = Cursor;
            }
        }
        #endregion

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The high bits add WS_CLIPSIBLINGS and WS_CLIPCHILDREN, so painting never draws
                // over sibling or child windows; border bits are added after, according to
                // BorderStyle.
                cp.Style |= 0x06000000;
                switch (_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        cp.Style |= WS_BORDER;
                        break;
                    case BorderStyle.Fixed3D:
                        cp.ExStyle |= WS_EX_CLIENTEDGE;
                        break;
                }

                return cp;
            }
        }
        private const int WS_BORDER = unchecked((int)0x00800000);
        private const int WS_EX_CLIENTEDGE = unchecked((int)0x00000200);

        /// <summary>
        /// Releases the unmanaged resources used by this control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to releases only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The animation timer is the only resource this class owns that needs disposing here.
            if (_animationTimer != null)
            {
                _animationTimer.Dispose();
                _animationTimer = null;
            }

            base.Dispose(disposing);
        }

        [Flags]
        private enum StyledProp
        {
            None = 0,
            BackColor = 1 << 0,
            ForeColor = 1 << 1,
            Font = 1 << 2,
            BackgroundImage = 1 << 3,
            BackgroundImageLayout = 1 << 4,
            RightToLeft = 1 << 5,
            UseMnemonic = 1 << 6,
            Padding = 1 << 7,
            /// <summary>
            /// All sets every bit, so any flag test against it passes.
            /// </summary>
            All = ~None
        }
        private void UpdateLabelStyle(StyledProp styledProp)
        {
            bool createdNew;
            // A newly created style has none of the control's values yet, so every property is
            // copied into it below.
            Style style = GetOrCreateStyle(out createdNew);
            if (createdNew)
            {
                // if we've created a new style, then style all props at once
                styledProp = StyledProp.All;
            }

            #region Update style props from control

            if ((styledProp & StyledProp.BackColor) != 0)
            {
                style.BackBrush = new SolidBrush(this.BackColor);
            }
            if ((styledProp & StyledProp.ForeColor) != 0)
            {
                style.ForeBrush = new SolidBrush(this.ForeColor);
            }
            if ((styledProp & StyledProp.Font) != 0)
            {
                style.Font = this.Font;
            }
            if ((styledProp & StyledProp.Padding) != 0)
            {
                // A fixed padding of 3 is set in the element style, separate from the control's
                // Padding property that OnPaint subtracts.
                style.Padding = new C1.Framework.Thickness(3);
            }
            // A layout change is only mapped onto the style while an image is present; with no
            // image, only clearing BackImage matters.
            if (BackgroundImage != null)
            {
                if ((styledProp & StyledProp.BackgroundImage) != 0)
                {
                    style.BackImage = this.BackgroundImage;
                }
                if ((styledProp & StyledProp.BackgroundImageLayout) != 0)
                {
                    switch (this.BackgroundImageLayout)
                    {
                        case BackgroundImageLayout.None:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Clip;
                            break;
                        case BackgroundImageLayout.Tile:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Tile;
                            break;
                        case BackgroundImageLayout.Center:
                            style.BackImageAlignment = ImageAlignment.CenterCenter;
                            style.BackImageScaling = ImageScaling.Clip;
                            break;
                        case BackgroundImageLayout.Stretch:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.Stretch;
                            break;
                        case BackgroundImageLayout.Zoom:
                            style.BackImageAlignment = ImageAlignment.CenterCenter;
                            style.BackImageScaling = ImageScaling.Scale;
                            break;
                        case BackgroundImageLayout.TileStretch:
                            style.BackImageAlignment = ImageAlignment.LeftTop;
                            style.BackImageScaling = ImageScaling.TileStretch;
                            break;
                    }
                }
            }
            else
            {
                if ((styledProp & StyledProp.BackgroundImage) != 0)
                {
                    style.BackImage = null;
                }
            }
            if ((styledProp & StyledProp.RightToLeft) != 0)
            {
                style.RightToLeft = (this.RightToLeft == RightToLeft.Yes);
            }
            #endregion

            // ApplyStyle builds a new element, so each style change also re-sets the text, images
            // and size.
            ApplyStyle(style);
        }
        // gets style to use
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Style GetOrCreateStyle()
        {
            Style container;
            if (_htmlElement == null || _htmlElement.Style == null)
            {
                container = new Framework.Style();
            }
            else
            {
                container = _htmlElement.Style;
                // Turned off every time an existing style is reused, so the style's RightToLeft
                // value decides the direction.
                container.EnforceRtl = false;
            }

            return container;
        }

        private Style GetOrCreateStyle(out bool createdNew)
        {
            Style container;
            if (_htmlElement == null || _htmlElement.Style == null)
            {
                container = new Framework.Style();
                createdNew = true;
            }
            else
            {
                container = _htmlElement.Style;
                container.EnforceRtl = false;
                createdNew = false;
            }

            return container;
        }
        // applies style to element (does NOT refresh the view)
        protected void ApplyStyle(Style style)
        {
            // Create html element from specified style
            int width = (Width > 0 ? Width : -1);
            // A width of -1 means unlimited width for a control that has not been sized yet.
            _htmlElement = new HtmlElement(style, null, style.RightToLeft, width);
            _htmlElement.ShowHotKeys = _useMnemonic;

            // Dropping the renderer makes the next print-path call build one with the current
            // RightToLeft value.
            _htmlRenderer = null;

            UpdateText();
        }

        #region Update element
        /// <summary>
        /// Updates content and size of element
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateText()
        {
            // update images
            if (_images != null)
                _htmlElement.ImageDictionary = _images.BuildDictionary();

            // set text
            _htmlElement.Html = (this.Text.Length > 0) ? this.Text : "&nbsp;";

            // schedule/kill animation timer
            if (_htmlElement.HasAnimatedImages)
            {
                // The timer is created only once; later text updates while animation continues
                // reuse it.
                if (_animationTimer == null)
                {
                    _animationTimer = new Timer();
                    // Each 80 ms tick moves animated images on by one frame, about 12 frames per
                    // second.
                    _animationTimer.Interval = 80;
                    _animationTimer.Tick += new EventHandler(_animationTimer_Tick);
                    _animationTimer.Start();
                }
            }
            else
            {
                if (_animationTimer != null)
                {
                    _animationTimer.Dispose();
                    _animationTimer.Stop();
                    _animationTimer = null;
                }
            }

            // The content may have a new size, so resize first, then invalidate to repaint.
            UpdateControlSize();
            Invalidate();
        }

        // animation
        private void _animationTimer_Tick(object sender, EventArgs e)
        {
            // The frame counter only ever increases; mapping it to each image's frame count is
            // left to AnimateImages.
            _htmlElement.AnimateImages(_animationFrameIndex++);
            Invalidate();
        }

        // check that control and all its parents are enabled and visible
        private bool CanProcessMnemonic(Control control)
        {
            if (!control.Enabled || !control.Visible)
            {
                return false;
            }

            // Recurses to the top; any disabled or hidden ancestor blocks the hot key.
            return (control.Parent == null ? true : CanProcessMnemonic(control.Parent));
        }

        /// <summary>
        /// Resizes control
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateControlSize()
        {
            if (AutoSize)
            {
                using (Graphics graphics = CreateGraphics())
                {
                    HtmlElement element = _htmlElement;
                    element.Width = element.Height = -1;
                    element.Layout(graphics);

                    // Non-client extras are the padding plus the border, i.e. Size minus
                    // ClientSize, e.g. padding 3+3 and a 2 px border on each side gives 10.
                    int extraWidth = Padding.Horizontal + Width - ClientSize.Width;
                    int extraHeight = Padding.Vertical + Height - ClientSize.Height;

                    Size size = element.Size;
                    size.Width += extraWidth;
                    size.Height += extraHeight;

                    // intelligent sizing: auto-size to one dimension
                    switch (Dock)
                    {
                        case DockStyle.Left:
                        case DockStyle.Right:
                            size.Width = Width;
                            break;
                        case DockStyle.Top:
                        case DockStyle.Bottom:
                            size.Height = Height;
                            break;
                        case DockStyle.Fill:
                            size = Size;
                            break;
                        default:
                            int maxWidth = MaximumSize.Width;
                            // When content is wider than MaximumSize allows, it is laid out again
                            // at the largest content width so the text wraps and grows taller.
                            if (maxWidth > 0 && size.Width > maxWidth)
                            {
                                // optimize for the given width
                                element.Height = -1;
                                element.Width = maxWidth - extraWidth;
                                element.Layout(graphics);

                                // set proper size and align
                                size = element.Size;
                                size.Width += extraWidth;
                                size.Height += extraHeight;
                            }
                            break;
                    }

                    // update...
                    if (Size != size)
                    {
                        Size = size;
                    }
                }
            }
        }
        #endregion

        #region Event handlers

        private void _images_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateText();
        }
        #endregion
    }
}
