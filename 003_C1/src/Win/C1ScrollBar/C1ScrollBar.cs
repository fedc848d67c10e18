/*
 * Implements a self-drawn scroll bar that holds a value between Minimum and Maximum and paints
 * itself in one of three ways: from a ScrollBarStyle's brushes, colors and glyphs, with classic
 * ControlPaint primitives, or through DrawSystemSB when UseSystemStyle is set and themes are
 * active. Property, size, style and theme changes only set flags through SetDirty or Redraw.
 * OnPaint then calls Render, which reruns UpdateLayout when the layout flag is set and draws into
 * a cached bitmap. Non-immediate redraws with SmoothTransitions fade between frames by blending
 * pixel buffers, paced by a thread-pool timer. Mouse handlers hit-test the stored part rectangles
 * to set part states, drag the thumb or repeat steps, raising Scroll and ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Win.C1ScrollBar.Style;
using C1.Win.Themes.Shared;

namespace C1.Win.C1ScrollBar
{
    [ToolboxItem(false)]
    public partial class C1ScrollBar : Control, IC1ThemeControl
    {
        /// <summary>
        /// Visual-style part and state identifiers for the scroll bar class, plus a RECT layout for
        /// passing rectangles to uxtheme by reference.
        /// </summary>
        private static class Win32
        {
            /// <summary>
            /// Part ids of the kind taken by the iPartId argument of DrawThemeBackground.
            /// </summary>
            internal const int
                SBP_ARROWBTN = 1,
                SBP_THUMBBTNHORZ = 2,
                SBP_THUMBBTNVERT = 3,
                SBP_LOWERTRACKHORZ = 4,
                SBP_UPPERTRACKHORZ = 5,
                SBP_LOWERTRACKVERT = 6,
                SBP_UPPERTRACKVERT = 7,
                SBP_GRIPPERHORZ = 8,
                SBP_GRIPPERVERT = 9;

            /// <summary>
            /// Arrow button state ids; GetPartState picks one from the lower or upper arrow's
            /// PartState and the arrow's direction.
            /// </summary>
            internal const int
                ABS_UPNORMAL = 1,
                ABS_UPHOT = 2,
                ABS_UPPRESSED = 3,
                ABS_UPDISABLED = 4,
                ABS_DOWNNORMAL = 5,
                ABS_DOWNHOT = 6,
                ABS_DOWNPRESSED = 7,
                ABS_DOWNDISABLED = 8,
                ABS_LEFTNORMAL = 9,
                ABS_LEFTHOT = 10,
                ABS_LEFTPRESSED = 11,
                ABS_LEFTDISABLED = 12,
                ABS_RIGHTNORMAL = 13,
                ABS_RIGHTHOT = 14,
                ABS_RIGHTPRESSED = 15,
                ABS_RIGHTDISABLED = 16,
                ABS_UPHOVER = 17,
                ABS_DOWNHOVER = 18,
                ABS_LEFTHOVER = 19,
                ABS_RIGHTHOVER = 20;

            /// <summary>
            /// State ids shared by the thumb and track parts; GetPartState maps the thumb and track
            /// PartState values onto these.
            /// </summary>
            internal const int
                SCRBS_NORMAL = 1,
                SCRBS_HOT = 2,
                SCRBS_PRESSED = 3,
                SCRBS_DISABLED = 4,
                SCRBS_HOVER = 5;

            /// <summary>
            /// Sequential layout keeps the four ints in the order the native RECT expects, so the
            /// struct can be passed by ref to DrawThemeBackground.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct RECT
            {
                public int left, top, right, bottom;

                /// <summary>
                /// Copies the edges of a GDI+ rectangle; Right and Bottom are exclusive in both, so
                /// Width and Height below match the source rectangle's size.
                /// </summary>
                public RECT(Rectangle source)
                {
                    left = source.Left;
                    top = source.Top;
                    right = source.Right;
                    bottom = source.Bottom;
                }

                /// <summary>
                /// Builds from origin and size, for example (10, 5, 20, 8) yields right 30 and
                /// bottom 13.
                /// </summary>
                public RECT(int x, int y, int width, int height)
                {
                    left = x;
                    top = y;
                    right = left + width;
                    bottom = top + height;
                }

                public int Width
                {
                    get { return right - left; }
                }

                public int Height
                {
                    get { return bottom - top; }
                }
            }
        }

        /// <summary>
        /// P/Invoke declarations for uxtheme; ThemesAvailable calls IsAppThemed and IsThemeActive,
        /// and DrawThemeBackground takes the Win32.RECT above by reference.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        private static class NativeMethods
        {
            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref Win32.RECT pRect, IntPtr pClipRect);

            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern bool IsAppThemed();

            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern bool IsThemeActive();

            /// <summary>
            /// Theme handles obtained from OpenThemeData are released with CloseThemeData.
            /// </summary>
            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern IntPtr OpenThemeData(IntPtr hWnd, [MarshalAs(UnmanagedType.LPTStr)] string classList);

            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern int CloseThemeData(IntPtr hTheme);
        }

        /// <summary>
        /// Fixed fill colors for track segments in classic drawing: DrawClassicSB uses the first
        /// for idle segments and the second for a segment held down with the mouse.
        /// </summary>
        private static readonly Color NormalTrackColor = Color.FromArgb(255, 0xE9, 0xE7, 0xE3);
        private static readonly Color PressedTrackColor = Color.FromArgb(255, 21, 23, 27);

        /// <summary>
        /// Perpendicular distance in pixels beyond which a thumb drag offset is dropped:
        /// ProcessMouseMove then uses a zero delta, so the thumb returns to where the drag began.
        /// </summary>
        private const int MaxDistanceToThumb = 150;

        /// <summary>
        /// Style source for DrawStyledSB and for the layout and timing constants; every change it
        /// reports through StyleChanged triggers SetDirty.
        /// </summary>
        private ScrollBarStyle _style;

        /// <summary>
        /// Strip filled with the inner-margin brush in styled mode; UpdateLayout sets it empty in
        /// system style.
        /// </summary>
        private Rectangle _marginBounds;
        /// <summary>
        /// Area left after the margins, holding arrows and track; mouse presses and hover only
        /// react inside it, and UpdateThumbPosition measures the track from it.
        /// </summary>
        private Rectangle _activeBounds;

        /// <summary>
        /// Arrow rectangles, each one thickness long at either end of _activeBounds; the lower one
        /// is the left or top arrow.
        /// </summary>
        private Rectangle _lowerArrBounds;
        private Rectangle _upperArrBounds;
        /// <summary>
        /// Thumb hit area (_thumbActiveBounds) and the smaller drawn thumb (_thumbBounds) inset by
        /// the thumb paddings; whenever the thumb moves, both positions shift together so that
        /// inset is kept.
        /// </summary>
        private Rectangle _thumbActiveBounds;
        private Rectangle _thumbBounds;

        /// <summary>
        /// Per-part visual states; UpdatePartStates sets them from the mouse position and the mouse
        /// handlers override them with Pressed.
        /// </summary>
        private PartState _lowerArrState;
        private PartState _upperArrState;
        private PartState _lowerTrackState;
        private PartState _upperTrackState;
        /// <summary>
        /// The whole-track state is used for the track when no thumb is shown, and for the area
        /// under the thumb's hit rectangle when one is.
        /// </summary>
        private PartState _trackState;
        private PartState _thumbState;

        /// <summary>
        /// Visual states of a part; Hover means the pointer is somewhere over the active area,
        /// while Hot means it is over that particular part.
        /// </summary>
        private enum PartState
        {
            Normal = 0,
            Hot = 1,
            Pressed = 2,
            Disabled = 3,
            Hover = 4,
        }

        /// <summary>
        /// Identifies a hit or pressed part. Left, Right, Up and Down select arrow theme states in
        /// GetPartState, while LowerArrow, UpperArrow, LowerTrack, UpperTrack and Thumb are what
        /// the mouse handlers store in _pressedPart.
        /// </summary>
        private enum SBPart
        {
            None,
            Left,
            Right,
            Up,
            Down,
            Thumb,
            LowerArrow,
            LowerTrack,
            UpperTrack,
            UpperArrow,
            Track,
        }

        /// <summary>
        /// Factor turning Stopwatch ticks into 100 ns units; it stays 1 when the stopwatch is not
        /// high resolution, since its ticks are then already 100 ns units.
        /// </summary>
        private static double _timestampCoef = 1;
        
        /// <summary>
        /// _aniTimer paces fade frames; _aniStartTick and _aniDuration are in 100 ns units;
        /// _lastAniK is the blend weight of the frame last copied into _bmp, with 256 meaning no
        /// blended frame has been shown yet.
        /// </summary>
        private System.Threading.Timer _aniTimer;
        private long _aniStartTick;
        private long _aniDuration;
        private uint _lastAniK;
        /// <summary>
        /// Three pixel buffers for fades: Prev holds the frame being faded from, Next the frame
        /// being faded to, and Last the frame shown. OnPaint swaps the array references instead of
        /// copying. They exist only if SmoothTransitions was on when _bmp was created.
        /// </summary>
        private int[] _bmpPixelsPrev;
        private int[] _bmpPixelsNext;
        private int[] _bmpPixelsLast;
        private Rectangle _bmpRect;
        /// <summary>
        /// Cached rendering of the whole client area at its size; OnSizeChanged discards it so
        /// OnPaint recreates it at the new size.
        /// </summary>
        private Bitmap _bmp;

        /// <summary>
        /// UI-thread timer for auto-repeat while an arrow or a track segment is held down.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// _pressedPart is the part that took the left button press; _autoScrollPart stays None
        /// until the first repeat tick and then records that part.
        /// </summary>
        private SBPart _autoScrollPart, _pressedPart;

        /// <summary>
        /// Drag start data: the mouse point, the thumb hit-area location and the starting value,
        /// all read by ProcessMouseMove so offsets are measured from the press rather than from the
        /// previous move.
        /// </summary>
        private Point _thumbClickXY, _thumbClickAB;
        private int _thumbValue;

        /// <summary>
        /// Range fields default to 0..100 with steps of 1 and 10.
        /// </summary>
        private int _maximum = 100;
        private int _value;
        private int _minimum;
        private int _smallChange = 1;
        private int _largeChange = 10;

        /// <summary>
        /// Paint flags: _dirtyLayout asks Render to rerun UpdateLayout, _invalidated asks OnPaint
        /// to rerender into _bmp, _immediateRedraw skips the fade for the next rerender, and
        /// _animating marks a fade in progress.
        /// </summary>
        private bool _animating;
        private bool _dirtyLayout = true;
        private bool _immediateRedraw = true;
        private bool _invalidated = true;
        private bool _vertical;
        private bool _useSystemStyle;
        private bool _smoothTransitions = true;
        /// <summary>
        /// _thumbVisible and _empty come from UpdateLayout; _disabledScroll comes from
        /// UpdatePartStates when the control is disabled or the range is smaller than LargeChange.
        /// </summary>
        private bool _thumbVisible;
        private bool _disabledScroll;
        private bool _empty;

        /// <summary>
        /// Set once by the static constructor and left false if the feature query throws.
        /// </summary>
        private static bool _osSupportsThemes;

        /// <summary>
        /// Runs once for the type: caches whether the OS supports themes and computes the timestamp
        /// factor. A stopwatch frequency of 10,000,000 gives a factor of 1, and one of 3,000,000
        /// gives about 3.33.
        /// </summary>
        static C1ScrollBar()
        {
            try
            {
                _osSupportsThemes = OSFeature.Feature.IsPresent(OSFeature.Themes);
            }
            catch
            {
            }

            if (Stopwatch.IsHighResolution)
            {
                _timestampCoef = 10000000.0 / Stopwatch.Frequency;
            }
        }

        /// <summary>
        /// True only when the OS supports themes and both the application theming and the current
        /// theme are active; any exception from the native calls yields false. Render falls back to
        /// classic drawing when this is false.
        /// </summary>
        private static bool ThemesAvailable
        {
            get
            {
                bool res = false;
                try
                {
                    res = _osSupportsThemes && NativeMethods.IsAppThemed() && NativeMethods.IsThemeActive();
                }
                catch
                {
                }
                return res;
            }
        }

        /// <summary>
        /// The orientation is fixed at construction; VerticalScroll only reads it back.
        /// </summary>
        public C1ScrollBar(bool vertical)
        {
            _vertical = vertical;

            // The control paints its whole client area from its own bitmap, so it is opaque and
            // not double buffered by the framework; StandardClick is off because presses are
            // handled in ProcessMouseDown and ProcessMouseUp.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.StandardClick, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.UseTextForAccessibility, false);

            // Scroll bars stay out of the tab order.
            TabStop = false;

            _style = new ScrollBarStyle();
            // Any style change forces a new layout, since margins, button size and thumb size come
            // from the style constants.
            _style.StyleChanged += (s, e) => SetDirty();

            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Releases the repeat timer, the bitmap with its pixel buffers, the fade timer and the
        /// style, nulling each field; AniTimerElapsed checks _aniTimer for null before posting.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }

                ClearBitmaps();

                if (_aniTimer != null)
                {
                    _aniTimer.Dispose();
                    _aniTimer = null;
                }

                if (_style != null)
                {
                    _style.Dispose();
                    _style = null;
                }
            }

            base.Dispose(disposing);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScrollBarStyle Style
        {
            get { return _style; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VerticalScroll
        {
            get { return _vertical; }
        }

        /// <summary>
        /// Switching style changes where thickness and minimum thumb size come from, so the layout
        /// is recomputed.
        /// </summary>
        [DefaultValue(false)]
        public bool UseSystemStyle
        {
            get
            {
                return _useSystemStyle;
            }
            set
            {
                if (_useSystemStyle != value)
                {
                    _useSystemStyle = value;
                    SetDirty();
                }
            }
        }

        [DefaultValue(true)]
        public bool SmoothTransitions
        {
            get
            {
                return _smoothTransitions;
            }
            // Blend buffers are allocated only when the bitmap is created, so the bitmap is
            // discarded to make OnPaint rebuild it with or without them; the redraw is immediate
            // so no fade begins against missing buffers.
            set
            {
                if (_smoothTransitions != value)
                {
                    _smoothTransitions = value;
                    ClearBitmaps();
                    Redraw(true);
                }
            }
        }

        /// <summary>
        /// A value outside Minimum..Maximum throws. Maximum itself is accepted even though the
        /// thumb's far end corresponds to Maximum - LargeChange + 1; UpdateThumbPosition caps the
        /// position fraction at 1 for such values.
        /// </summary>
        [Bindable(true), DefaultValue(0)]
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    if (value < _minimum || value > _maximum)
                    {
                        throw new ArgumentOutOfRangeException("Value");
                    }

                    _value = value;

                    // The thumb is only moved and redrawn when a handle exists and the control is
                    // visible; otherwise OnVisibleChanged forces a relayout that places it.
                    // ValueChanged is raised in either case.
                    if (IsHandleCreated && Visible && UpdateThumbPosition())
                    {
                        UpdatePartStates();
                        Redraw(true);
                    }

                    RaiseValueChanged();
                }
            }
        }

        public event EventHandler<ScrollEventArgs> Scroll;
        /// <summary>
        /// Scroll is raised for each step, each drag move and each release; PerformClick reads
        /// NewValue back from the args after raising it.
        /// </summary>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if (Scroll != null)
            {
                Scroll(this, e);
            }
        }

        /// <summary>
        /// RaiseScroll and RaiseValueChanged skip the event once the control is disposed.
        /// </summary>
        internal void RaiseScroll(ScrollEventArgs e)
        {
            if (!IsDisposed)
            {
                OnScroll(e);
            }
        }

        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        internal void RaiseValueChanged()
        {
            if (!IsDisposed)
            {
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raising Minimum above Maximum drags Maximum up, and a Value below the new Minimum is
        /// raised to it through the Value setter, which raises ValueChanged, before _minimum
        /// changes; the old minimum is still in force then, so that assignment passes the range
        /// check. Example: range 0..100, value 20, Minimum = 150 gives Maximum 150 and Value 150.
        /// </summary>
        [DefaultValue(0), RefreshProperties(RefreshProperties.Repaint)]
        public int Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                if (_minimum != value)
                {
                    if (_maximum < value)
                    {
                        _maximum = value;
                    }

                    if (_value < value)
                    {
                        Value = value;
                    }

                    _minimum = value;
                    // Forced, because the enabled or disabled state depends on the range and must
                    // refresh even while a mouse button is down.
                    UpdatePartStates(true);
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Mirror of Minimum: lowering Maximum below Minimum drags Minimum down, and a larger Value
        /// is lowered through the Value setter. Example: range 0..100, value 80, Maximum = 50 gives
        /// Value 50.
        /// </summary>
        [DefaultValue(100), RefreshProperties(RefreshProperties.Repaint)]
        public int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                if (_maximum != value)
                {
                    if (_minimum > value)
                    {
                        _minimum = value;
                    }

                    if (_value > value)
                    {
                        Value = value;
                    }

                    _maximum = value;
                    UpdatePartStates(true);
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// The getter never returns more than the stored large step, so a stored 20 with
        /// LargeChange 10 reads back as 10. Negative values throw; zero is kept and makes arrow
        /// clicks do nothing in PerformClick.
        /// </summary>
        [DefaultValue(1)]
        public int SmallChange
        {
            get
            {
                return Math.Min(_smallChange, _largeChange);
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("SmallChange");
                }

                _smallChange = value;
            }
        }

        /// <summary>
        /// The getter caps the step at the range size plus one, so 500 on 0..100 reads as 101;
        /// setting 0 stores 1 and negatives throw. Layout, thumb position and the clamping limit
        /// use the stored field, not this capped value.
        /// </summary>
        [DefaultValue(10), RefreshProperties(RefreshProperties.Repaint)]
        public int LargeChange
        {
            get
            {
                return Math.Min(_largeChange, _maximum - _minimum + 1);
            }
            set
            {
                if (value <= 0)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("LargeChange");
                    }
                    value = 1;
                }

                if (_largeChange != value)
                {
                    _largeChange = value;
                    UpdatePartStates(true);
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Restores the cross dimension to the system scroll bar size for the orientation; the
        /// length is left alone.
        /// </summary>
        public void ResetThickness()
        {
            if (!_vertical)
            {
                Height = SystemInformation.HorizontalScrollBarHeight;
            }
            else
            {
                Width = SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// Current time in 100 ns units, so differences compare directly with _aniDuration.
        /// </summary>
        private static long GetTimestamp()
        {
            return (long)(Stopwatch.GetTimestamp() * _timestampCoef);
        }

        /// <summary>
        /// Drops the bitmap and the pixel buffers together; the buffers are only cleared when a
        /// bitmap exists, since they are created with it.
        /// </summary>
        private void ClearBitmaps()
        {
            if (_bmp != null)
            {
                _bmpPixelsPrev = null;
                _bmpPixelsNext = null;
                _bmpPixelsLast = null;
                _bmp.Dispose();
                _bmp = null;
            }
        }

        /// <summary>
        /// Blends Prev and Next into Last with weight k for the new frame, where k runs from 1 to
        /// 255 during a fade. Each channel is isolated by a mask and multiplied in place; the
        /// weights k and 257 - k sum to 257 so that a full 255 channel stays 255 after the shift by
        /// 8.
        /// </summary>
        private void CombineBitmaps(uint k)
        {
            int pel = _bmpPixelsLast.Length;
            unsafe
            {
                fixed (int* bmpPixelsPrev = &_bmpPixelsPrev[0], bmpPixelsNext = &_bmpPixelsNext[0], bmpPixelsLast = &_bmpPixelsLast[0])
                {
                    uint* prevScan = (uint*)bmpPixelsPrev;
                    uint* nextScan = (uint*)bmpPixelsNext;
                    uint* lastScan = (uint*)bmpPixelsLast;

                    // Example for one channel with prev 200 and next 100: k = 1 gives (200*256 +
                    // 100*1) / 256 = 200, and k = 128 gives (200*129 + 100*128) / 256 = 150.
                    uint k1 = 257 - k;

                    for (int i = 0; i < pel; ++i)
                    {
                        unchecked
                        {
                            uint cp = *prevScan;
                            uint cn = *nextScan;

                            // A masked channel times at most 257 still fits in 32 bits; each sum
                            // lands one byte higher, so masking keeps its integer part and the
                            // shift by 8 moves red, green and blue back into place. Alpha is then
                            // forced opaque rather than blended.
                            uint c = ((cp & 0x00FF0000U) * k1 + (cn & 0x00FF0000U) * k) & 0xFF000000U;
                            c |= ((cp & 0x0000FF00U) * k1 + (cn & 0x0000FF00U) * k) & 0x00FF0000U;
                            c |= ((cp & 0x000000FFU) * k1 + (cn & 0x000000FFU) * k) & 0x0000FF00U;

                            *lastScan = (c >> 8) | 0xFF000000U;

                            ++prevScan;
                            ++nextScan;
                            ++lastScan;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 25 ms; state is the synchronization context captured
        /// when the timer was created, and the posted callback invalidates only while a fade is
        /// running. With a null state nothing is posted, and exceptions from Post are swallowed.
        /// </summary>
        private void AniTimerElapsed(object state)
        {
            if (state != null && _aniTimer != null)
            {
                try
                {
                    ((SynchronizationContext)state).Post(obj =>
                    {
                        if (_animating && !IsDisposed)
                        {
                            Invalidate();
                        }
                    }, null);
                }
                catch (Exception)
                {
                }
            }
        }
        
        /// <summary>
        /// Two paths: when _invalidated is set, the control is rerendered into _bmp and its pixels
        /// captured; otherwise, or afterwards, _bmp is drawn, blended first if a fade is active. A
        /// fade starts by showing the old bitmap this frame and storing the new render as its
        /// target; later paints, raised by the fade timer, compute the blend weight from elapsed
        /// time.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            int pixelCount = rc.Width * rc.Height;
            bool painted = false;

            if (_invalidated)
            {
                _invalidated = false;

                // The bitmap and buffers are created lazily at the client size; OnSizeChanged and
                // SmoothTransitions clear them so they are rebuilt here.
                if (_bmp == null)
                {
                    _bmpRect = new Rectangle(0, 0, rc.Width, rc.Height);
                    _bmp = new Bitmap(rc.Width, rc.Height, PixelFormat.Format32bppPArgb);

                    if (_smoothTransitions)
                    {
                        _bmpPixelsPrev = new int[pixelCount];
                        _bmpPixelsNext = new int[pixelCount];
                        _bmpPixelsLast = new int[pixelCount];
                    }
                }

                // Immediate redraws and disabled smoothing cancel any fade and show the new render
                // directly.
                if (_immediateRedraw || !_smoothTransitions)
                {
                    _immediateRedraw = false;
                    _animating = false;
                }
                else
                {
                    // A new fade starts unless one has begun but has not yet shown a blended frame
                    // (_lastAniK still 256); then the new render only replaces the fade target and
                    // the start time is kept.
                    if (!_animating || _lastAniK < 256)
                    {
                        if (_aniTimer == null)
                        {
                            // Created on first use with the current synchronization context as its
                            // state; it keeps ticking every 25 ms and relies on the _animating
                            // check in AniTimerElapsed.
                            _aniTimer = new System.Threading.Timer(AniTimerElapsed, SynchronizationContext.Current, 25, 25);
                        }

                        // The swap makes the frame last shown the fade source; the old Prev array
                        // becomes the scratch buffer for blended frames.
                        _aniStartTick = GetTimestamp();
                        int[] bmpPixels = _bmpPixelsPrev;
                        _bmpPixelsPrev = _bmpPixelsLast;
                        _bmpPixelsLast = bmpPixels;

                        // Paints the previous bitmap content this frame so the fade begins from
                        // what was on screen.
                        e.Graphics.DrawImage(_bmp, rc.X, rc.Y, rc.Width, rc.Height);

                        _lastAniK = 256;
                        _animating = true;
                        painted = true;
                    }
                }

                // Render writes into the cached bitmap, not into the paint Graphics.
                using (Graphics g = Graphics.FromImage(_bmp))
                {
                    Render(g, _bmpRect);
                }

                // During a fade the new render becomes the target Next; otherwise it becomes Last,
                // the frame shown, so a later fade can start from it.
                if (_smoothTransitions)
                {
                    BitmapData bmpData = _bmp.LockBits(_bmpRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
                    Marshal.Copy(bmpData.Scan0, _animating ? _bmpPixelsNext : _bmpPixelsLast, 0, pixelCount);
                    _bmp.UnlockBits(bmpData);
                }
            }

            if (!painted)
            {
                if (_animating)
                {
                    // Blend weight from elapsed time, 1 at the start. With a 200 ms duration
                    // (2,000,000 units) and 100 ms elapsed: 255 * 0.5 + 0.5 = 128, plus 1 gives
                    // 129.
                    uint k = (uint)((double)((GetTimestamp() - _aniStartTick) * 255) / _aniDuration + 0.5) + 1;

                    // At the end the target becomes the shown frame by swapping references and the
                    // fade stops.
                    if (k >= 256)
                    {
                        int[] bmpPixels = _bmpPixelsNext;
                        _bmpPixelsNext = _bmpPixelsLast;
                        _bmpPixelsLast = bmpPixels;

                        _animating = false;
                    }
                    else
                    {
                        if (_lastAniK != k)
                        {
                            CombineBitmaps(k);
                        }
                    }

                    // Pixels are copied into _bmp only when the weight changed, so repeated paints
                    // within one step reuse the bitmap.
                    if (_lastAniK!=k)
                    {
                        _lastAniK = k;
                        BitmapData bmpData = _bmp.LockBits(_bmpRect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                        Marshal.Copy(_bmpPixelsLast, 0, bmpData.Scan0, pixelCount);
                        _bmp.UnlockBits(bmpData);
                    }
                }

                // Null only until the first rerender has created the bitmap.
                if (_bmp != null)
                {
                    e.Graphics.DrawImage(_bmp, rc.X, rc.Y, rc.Width, rc.Height);
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Becoming visible forces a fresh layout and an unanimated redraw, since the Value setter
        /// skips thumb updates while hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                _dirtyLayout = true;
                _immediateRedraw = true;
                _invalidated = true;
            }

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// A new size needs a new bitmap and a new layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            ClearBitmaps();
            SetDirty();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Enabled changes the disabled state of every part; forced so the refresh happens even
        /// with a mouse button down.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            UpdatePartStates(true);
            Redraw(true);

            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Right-to-left moves the vertical margin strip and mirrors horizontal thumb placement, so
        /// the layout is redone.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            SetDirty();

            base.OnRightToLeftChanged(e);
        }

        /// <summary>
        /// Removes the thickness dimension from scaling (width for vertical, height for
        /// horizontal), so only the length follows the scale factor.
        /// </summary>
        protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified)
        {
            if (_vertical)
            {
                specified &= ~BoundsSpecified.Width;
            }
            else
            {
                specified &= ~BoundsSpecified.Height;
            }
            return base.GetScaledBounds(bounds, factor, specified);
        }

        /// <summary>
        /// Message 0x0014 is answered with 1 and not passed on, as the control is opaque and paints
        /// its whole client area; message 0x031A marks the layout dirty before the default
        /// handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch ((int)m.Msg)
            {
                case 0x0014:
                    m.Result = new IntPtr(1);
                    return;

                case 0x031A:
                    SetDirty();
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Base handling, and so the MouseDown event, only runs when ProcessMouseDown did not take
        /// the press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!IsDisposed && !ProcessMouseDown(e))
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// ProcessMouseUp takes each left release that follows a press it recorded, so base
        /// handling runs only for other releases.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed && !ProcessMouseUp(e))
            {
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Hover states follow the pointer only while no button is down; changes are drawn with a
        /// fade.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (!IsDisposed)
            {
                if (UpdatePartStates())
                {
                    Redraw(false);
                }

                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!IsDisposed)
            {
                if (UpdatePartStates())
                {
                    Redraw(false);
                }

                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                ProcessMouseMove(e);

                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// Used when geometry may change: forces a relayout on the next render and skips the fade.
        /// </summary>
        private void SetDirty()
        {
            _dirtyLayout = true;
            Redraw(true);
        }

        /// <summary>
        /// The immediate flag is OR-ed, so one immediate request between two paints wins over any
        /// animated ones; OnPaint clears it.
        /// </summary>
        private void Redraw(bool immediateRedraw)
        {
            _invalidated = true;
            _immediateRedraw |= immediateRedraw;
            Invalidate();
        }

        /// <summary>
        /// Called from OnPaint with the bitmap's Graphics; layout is computed lazily here because
        /// it needs that Graphics' DPI. Styled drawing is used unless UseSystemStyle is set, and
        /// system style falls back to classic drawing when themes are unavailable.
        /// </summary>
        internal void Render(Graphics g, Rectangle rc)
        {
            if (_dirtyLayout)
            {
                _dirtyLayout = false;
                UpdateLayout(g, rc);
            }

            if (!_useSystemStyle)
            {
                DrawStyledSB(g, rc);
            }
            else if (ThemesAvailable)
            {
                DrawSystemSB(g, rc);
            }
            else
            {
                DrawClassicSB(g, rc);
            }
        }

        /// <summary>
        /// Computes every part rectangle from rc. Styled mode takes margins, button thickness,
        /// minimum thumb size and thumb paddings from style constants scaled by DPI / 96; system
        /// mode takes sizes from SystemInformation with no margins. It marks the bar empty when the
        /// arrows do not fit, shows a thumb only when the range reaches LargeChange and the track
        /// is long enough, then places the thumb and recomputes part states.
        /// </summary>
        private void UpdateLayout(Graphics g, Rectangle rc)
        {
            ScrollBarStyle sbs = _style;
            int thickness, minThumbSize;
            int pgx = 0, pgy = 0;
            
            // DPI factor from the target Graphics; 144 DPI gives 1.5.
            float dpiFactor = g.DpiY / 96;

            if (!_useSystemStyle)
            {
                _marginBounds = rc;

                // Margins and paddings round down unless within 0.1 of the next integer, while
                // sizes round to nearest with a floor of 3: at factor 1.5 a margin of 1 gives 1
                // and a button size of 17 gives 26.
                int marginAlong = (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.MarginAlong] + 0.1f);
                int marginInner = (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.MarginInner] + 0.1f);
                int marginOuter = (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.MarginOuter] + 0.1f);

                thickness = Math.Max(3, (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.ButtonSize] + 0.5f));
                minThumbSize = Math.Max(3, (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.MinThumbSize] + 0.5f));

                pgx = (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.ThumbPaddingAlong] + 0.1f);
                pgy = (int)(dpiFactor * (float)sbs.ConstSet[StyleConst.ThumbPaddingAside] + 0.1f);
                
                // The style's minimum thumb size is for the drawn thumb, so the paddings along the
                // bar are added to get the minimum for the hit area.
                minThumbSize += 2 * pgx;

                if (!_vertical)
                {
                    // horizontal
                    _marginBounds.Height = marginInner;
                    // Horizontal: the margin strip is the top marginInner rows of the client area;
                    // the bar is inset by marginAlong at both ends, marginInner at the top and
                    // marginOuter at the bottom.
                    rc.X += marginAlong;
                    rc.Width -= marginAlong + marginAlong;
                    rc.Y += marginInner;
                    rc.Height -= marginInner + marginOuter;
                }
                else
                {
                    // vertical
                    _marginBounds.Width = marginInner;
                    // Vertical: the margin strip is the left marginInner columns, or in
                    // right-to-left the rightmost ones, placed at rc.Right after the bar has been
                    // inset by marginOuter on the left.
                    rc.Width -= marginInner + marginOuter;
                    rc.Y += marginAlong;
                    rc.Height -= marginAlong + marginAlong;
                    if (RightToLeft != RightToLeft.Yes)
                    {
                        rc.X += marginInner;
                    }
                    else
                    {
                        rc.X += marginOuter;
                        _marginBounds.X = rc.Right;
                    }
                }
            }
            else
            {
                // system style
                _marginBounds = Rectangle.Empty;

                if (!_vertical)
                {
                    // System style uses the system arrow size as thickness and the system thumb
                    // size as minimum, with no DPI scaling here and zero thumb paddings.
                    thickness = SystemInformation.HorizontalScrollBarArrowWidth;
                    minThumbSize = SystemInformation.HorizontalScrollBarThumbWidth;
                }
                else
                {
                    thickness = SystemInformation.VerticalScrollBarArrowHeight;
                    minThumbSize = SystemInformation.VerticalScrollBarThumbHeight;
                }
            }

            // The bar is empty when the two arrows do not fit along it or it is under 3 pixels
            // across; the early return leaves the other part rectangles as they were, and
            // DrawStyledSB and DrawClassicSB stop after the background.
            _empty = false;

            if (!_vertical)
            {
                if (rc.Width < thickness * 2 || rc.Height < 3)
                {
                    _empty = true;
                    return;
                }
            }
            else
            {
                if (rc.Height < thickness * 2 || rc.Width < 3)
                {
                    _empty = true;
                    return;
                }
            }

            // _activeBounds is only updated for a non-empty bar.
            _activeBounds = rc;

            bool thumbVisible = false;

            if (!_vertical)
            {
                // horizontal
                _lowerArrBounds = new Rectangle(rc.X, rc.Y, thickness, rc.Height);
                _upperArrBounds = new Rectangle(rc.Right - thickness, rc.Y, thickness, rc.Height);

                // A thumb needs a range Maximum - Minimum of at least LargeChange: 0..100 with
                // step 10 qualifies, 0..5 with step 10 does not.
                if (_maximum - _minimum >= _largeChange)
                {
                    rc.X += thickness;
                    rc.Width -= thickness + thickness;

                    // The track must be longer than the minimum thumb and thick enough for the
                    // cross padding on both sides plus 3 pixels.
                    if (rc.Width > minThumbSize && rc.Height >= pgy * 2 + 3)
                    {
                        thumbVisible = true;

                        // Thumb length is proportional to LargeChange over the range size, at
                        // least minThumbSize: with 0..100, step 10 and a 200-pixel track, 10 * 200
                        // / 101 = 19.8 rounds to 20.
                        rc.Width = Math.Max(minThumbSize, (int)((double)_largeChange * rc.Width / (_maximum - _minimum + 1) + 0.5));

                        _thumbActiveBounds = rc;

                        // The drawn thumb is inset by pgx along the bar and pgy across it.
                        rc.X += pgx;
                        rc.Width -= pgx + pgx;
                        rc.Y += pgy;
                        rc.Height -= pgy + pgy;

                        _thumbBounds = rc;
                        // Only the length is final here; UpdateThumbPosition sets the offset along
                        // the track for the current value.
                        UpdateThumbPosition();
                    }
                }
            }
            else
            {
                // vertical
                _lowerArrBounds = new Rectangle(rc.X, rc.Y, rc.Width, thickness);
                _upperArrBounds = new Rectangle(rc.X, rc.Bottom - thickness, rc.Width, thickness);

                if (_maximum - _minimum >= _largeChange)
                {
                    rc.Y += thickness;
                    rc.Height -= thickness + thickness;

                    if (rc.Height > minThumbSize && rc.Width >= pgy * 2 + 3)
                    {
                        thumbVisible = true;

                        // Same proportional length rule along the vertical track, again at least
                        // minThumbSize.
                        rc.Height = Math.Max(minThumbSize, (int)((double)_largeChange * rc.Height / (_maximum - _minimum + 1) + 0.5));

                        _thumbActiveBounds = rc;

                        rc.Y += pgx;
                        rc.Height -= pgx + pgx;
                        rc.X += pgy;
                        rc.Width -= pgy + pgy;

                        _thumbBounds = rc;
                        UpdateThumbPosition();
                    }
                }
            }

            // The style's animation constant is treated as milliseconds and converted to 100 ns
            // units, so 200 gives 2,000,000.
            _thumbVisible = thumbVisible;
            _aniDuration = _style.ConstSet[StyleConst.AnimationDuration] * 10000L;
            UpdatePartStates();
        }

        /// <summary>
        /// Paints back to front: background (or BackColor when the style has no brush), the margin
        /// strip, both arrows, then the track and thumb. Stops after the margin strip when the
        /// layout is empty.
        /// </summary>
        private void DrawStyledSB(Graphics g, Rectangle rc)
        {
            // fill background
            bool vertical = _vertical;
            Brush brush = _style.BrushSet.GetBrush(vertical ? StyleBrush.VBackground : StyleBrush.HBackground, rc);

            if (brush != null)
            {
                g.FillRectangle(brush, rc);
            }
            else
            {
                // The fallback brush is created and disposed here; brushes returned by the style
                // are not disposed here.
                brush = new SolidBrush(BackColor);
                g.FillRectangle(brush, rc);
                brush.Dispose();
            }

            // fill margins
            rc = _marginBounds;

            // The margin strip is filled only when it has area and the style supplies a brush.
            if (rc.Width > 0 && rc.Height > 0)
            {
                brush = _style.BrushSet.GetBrush(vertical ? StyleBrush.VMarginInner : StyleBrush.HMarginInner, rc);

                if (brush != null)
                {
                    g.FillRectangle(brush, rc);
                }
            }

            if (_empty)
            {
                return;
            }

            DrawArrow(g, _lowerArrState, vertical, false);
            DrawArrow(g, _upperArrState, vertical, true);

            Rectangle la = _lowerArrBounds;
            Rectangle ua = _upperArrBounds;

            // With a visible thumb on an enabled bar, the area under the thumb's hit rectangle
            // gets the whole-track state, then the thumb is drawn, then each side segment with its
            // own state; zero-length segments are skipped.
            if (_thumbVisible && !_disabledScroll)
            {
                Rectangle thumb = _thumbActiveBounds;

                DrawTrack(g, _trackState, vertical, thumb);
                DrawThumb(g, vertical);

                if (!vertical)
                {
                    rc = new Rectangle(la.Right, la.Top, thumb.Left - la.Right, la.Height);
                    if (rc.Width > 0)
                    {
                        DrawTrack(g, _lowerTrackState, vertical, rc);
                    }

                    rc = new Rectangle(thumb.Right, la.Top, ua.Left - thumb.Right, la.Height);
                    if (rc.Width > 0)
                    {
                        DrawTrack(g, _upperTrackState, vertical, rc);
                    }
                }
                else
                {
                    rc = new Rectangle(la.Left, la.Bottom, la.Width, thumb.Top - la.Bottom);
                    if (rc.Height > 0)
                    {
                        DrawTrack(g, _lowerTrackState, vertical, rc);
                    }

                    rc = new Rectangle(la.Left, thumb.Bottom, la.Width, ua.Top - thumb.Bottom);
                    if (rc.Height > 0)
                    {
                        DrawTrack(g, _upperTrackState, vertical, rc);
                    }
                }
            }
            else
            {
                // Otherwise one track rectangle spans between the arrows in the whole-track state.
                if (!vertical)
                {
                    rc = new Rectangle(la.Right, la.Top, ua.Left - la.Right, la.Height);
                    if (rc.Width > 0)
                    {
                        DrawTrack(g, _trackState, vertical, rc);
                    }
                }
                else
                {
                    rc = new Rectangle(la.Left, la.Bottom, la.Width, ua.Top - la.Bottom);
                    if (rc.Height > 0)
                    {
                        DrawTrack(g, _trackState, vertical, rc);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the brush for the state and orientation; Hover falls to the default case, and a
        /// missing brush leaves the area as painted before.
        /// </summary>
        private void DrawTrack(Graphics g, PartState state, bool vertical, Rectangle rc)
        {
            StyleBrush sbid;

            switch (state)
            {
                case PartState.Normal:
                    sbid = vertical ? StyleBrush.VTrackNormal : StyleBrush.HTrackNormal;
                    break;

                case PartState.Hot:
                    sbid = vertical ? StyleBrush.VTrackHot : StyleBrush.HTrackHot;
                    break;

                case PartState.Pressed:
                    sbid = vertical ? StyleBrush.VTrackPressed : StyleBrush.HTrackPressed;
                    break;

                case PartState.Disabled:
                    sbid = vertical ? StyleBrush.VTrackDisabled : StyleBrush.HTrackDisabled;
                    break;

                default:
                    sbid = vertical ? StyleBrush.VTrackHover : StyleBrush.HTrackHover;
                    break;
            }

            Brush brush = _style.BrushSet.GetBrush(sbid, rc);

            if (brush != null)
            {
                g.FillRectangle(brush, rc);
            }
        }

        /// <summary>
        /// Draws one arrow button: state brush fill, 1-pixel border, single-pixel corner dots and a
        /// colored glyph centered in the button. Disabled and any unlisted state use the disabled
        /// set.
        /// </summary>
        private void DrawArrow(Graphics g, PartState arrState, bool vertical, bool upper)
        {
            StyleBrush sbid;
            StyleColor styleBorderColor, styleCornerColor, styleArrowColor;

            switch (arrState)
            {
                case PartState.Normal:
                    sbid = vertical ? StyleBrush.VButtonNormal : StyleBrush.HButtonNormal;
                    styleBorderColor = StyleColor.ButtonBorderNormal;
                    styleCornerColor = StyleColor.ButtonCornerNormal;
                    styleArrowColor = StyleColor.ArrowGlyphNormal;
                    break;

                case PartState.Hover:
                    sbid = vertical ? StyleBrush.VButtonHover : StyleBrush.HButtonHover;
                    styleBorderColor = StyleColor.ButtonBorderHover;
                    styleCornerColor = StyleColor.ButtonCornerHover;
                    styleArrowColor = StyleColor.ArrowGlyphHover;
                    break;

                case PartState.Hot:
                    sbid = vertical ? StyleBrush.VButtonHot : StyleBrush.HButtonHot;
                    styleBorderColor = StyleColor.ButtonBorderHot;
                    styleCornerColor = StyleColor.ButtonCornerHot;
                    styleArrowColor = StyleColor.ArrowGlyphHot;
                    break;

                case PartState.Pressed:
                    sbid = vertical ? StyleBrush.VButtonPressed : StyleBrush.HButtonPressed;
                    styleBorderColor = StyleColor.ButtonBorderPressed;
                    styleCornerColor = StyleColor.ButtonCornerPressed;
                    styleArrowColor = StyleColor.ArrowGlyphPressed;
                    break;

                default:
                    sbid = vertical ? StyleBrush.VButtonDisabled : StyleBrush.HButtonDisabled;
                    styleBorderColor = StyleColor.ButtonBorderDisabled;
                    styleCornerColor = StyleColor.ButtonCornerDisabled;
                    styleArrowColor = StyleColor.ArrowGlyphDisabled;
                    break;
            }

            Rectangle rc = upper ? _upperArrBounds : _lowerArrBounds;

            // fill
            Brush brush = _style.BrushSet.GetBrush(sbid, rc);
            if (brush != null)
            {
                g.FillRectangle(brush, rc);
            }

            // border
            rc.Width -= 1;
            rc.Height -= 1;

            // The rectangle was shrunk by one because DrawRectangle covers Width + 1 pixels; the
            // border then stays inside the button and the corner dots land on its corners.
            Pen pen = _style.ColorSet.GetPen(styleBorderColor);
            if (pen != null)
            {
                g.DrawRectangle(pen, rc);
            }

            // corners
            brush = _style.ColorSet.GetBrush(styleCornerColor);
            if (brush != null)
            {
                g.FillRectangle(brush, rc.Left, rc.Top, 1, 1);
                g.FillRectangle(brush, rc.Right, rc.Top, 1, 1);
                g.FillRectangle(brush, rc.Left, rc.Bottom, 1, 1);
                g.FillRectangle(brush, rc.Right, rc.Bottom, 1, 1);
            }

            // arrow image
            StyleGlyph sgid;

            // The lower arrow points left or up, the upper arrow right or down.
            if (!vertical)
            {
                sgid = upper ? StyleGlyph.ArrowRight : StyleGlyph.ArrowLeft;
            }
            else
            {
                sgid = upper ? StyleGlyph.ArrowDown : StyleGlyph.ArrowUp;
            }

            // The glyph is recolored with the arrow color for the current state.
            Color col = _style.ColorSet[styleArrowColor];
            Image img = _style.GlyphSet.GetColored(sgid, col);

            if (img != null)
            {
                Size sz = _style.GlyphSet.GetSize(sgid);
                // Centered in the full button: a 17-wide button (16 after the shrink) with a
                // 7-wide glyph gives an offset of (17 - 7) / 2 = 5.
                int x = (rc.Width + 1 - sz.Width) / 2 + rc.X;
                int y = (rc.Height + 1 - sz.Height) / 2 + rc.Y;

                g.DrawImage(img, x, y, sz.Width, sz.Height);
            }
        }

        /// <summary>
        /// Same drawing pattern as DrawArrow applied to _thumbBounds, but a Disabled or unlisted
        /// state draws no thumb at all.
        /// </summary>
        private void DrawThumb(Graphics g, bool vertical)
        {
            StyleBrush sbid;
            StyleColor styleBorderColor, styleCornerColor, styleGripColor;

            switch (_thumbState)
            {
                default:
                    return;

                case PartState.Normal:
                    sbid = vertical ? StyleBrush.VThumbNormal : StyleBrush.HThumbNormal;
                    styleBorderColor = StyleColor.ThumbBorderNormal;
                    styleCornerColor = StyleColor.ThumbCornerNormal;
                    styleGripColor = StyleColor.ThumbGripNormal;
                    break;

                case PartState.Hover:
                    sbid = vertical ? StyleBrush.VThumbHover : StyleBrush.HThumbHover;
                    styleBorderColor = StyleColor.ThumbBorderHover;
                    styleCornerColor = StyleColor.ThumbCornerHover;
                    styleGripColor = StyleColor.ThumbGripHover;
                    break;

                case PartState.Hot:
                    sbid = vertical ? StyleBrush.VThumbHot : StyleBrush.HThumbHot;
                    styleBorderColor = StyleColor.ThumbBorderHot;
                    styleCornerColor = StyleColor.ThumbCornerHot;
                    styleGripColor = StyleColor.ThumbGripHot;
                    break;

                case PartState.Pressed:
                    sbid = vertical ? StyleBrush.VThumbPressed : StyleBrush.HThumbPressed;
                    styleBorderColor = StyleColor.ThumbBorderPressed;
                    styleCornerColor = StyleColor.ThumbCornerPressed;
                    styleGripColor = StyleColor.ThumbGripPressed;
                    break;

                case PartState.Disabled:
                    return;
            }

            // The drawn thumb rectangle, not the hit area, so the paddings show the track behind
            // it.
            Rectangle rc = _thumbBounds;

            // fill
            Brush brush = _style.BrushSet.GetBrush(sbid, rc);
            if (brush != null)
            {
                g.FillRectangle(brush, rc);
            }

            // border
            rc.Width -= 1;
            rc.Height -= 1;

            Pen pen = _style.ColorSet.GetPen(styleBorderColor);
            if (pen != null)
            {
                g.DrawRectangle(pen, rc);
            }

            // corners
            brush = _style.ColorSet.GetBrush(styleCornerColor);
            if (brush != null)
            {
                g.FillRectangle(brush, rc.Left, rc.Top, 1, 1);
                g.FillRectangle(brush, rc.Right, rc.Top, 1, 1);
                g.FillRectangle(brush, rc.Left, rc.Bottom, 1, 1);
                g.FillRectangle(brush, rc.Right, rc.Bottom, 1, 1);
            }

            // thumb image
            StyleGlyph sgid = vertical ? StyleGlyph.VThumbGrip : StyleGlyph.HThumbGrip;
            Color col = _style.ColorSet[styleGripColor];
            Image img = _style.GlyphSet.GetColored(sgid, col);

            if (img != null)
            {
                Size sz = _style.GlyphSet.GetSize(sgid);
                int x = (rc.Width + 1 - sz.Width) / 2 + rc.X;
                int y = (rc.Height + 1 - sz.Height) / 2 + rc.Y;

                g.DrawImage(img, x, y, sz.Width, sz.Height);
            }
        }

        /// <summary>
        /// Maps a part's PartState onto the ABS_ and SCRBS_ ids in Win32. The whole track has no
        /// Hot or Pressed mapping and the thumb no Disabled mapping; any unmapped case returns 0.
        /// Left and Up read the lower arrow state, Right and Down the upper one.
        /// </summary>
        private int GetPartState(SBPart part)
        {
            switch (part)
            {
                case SBPart.Track:
                    switch (_trackState)
                    {
                        case PartState.Normal:
                            return Win32.SCRBS_NORMAL;

                        case PartState.Disabled:
                            return Win32.SCRBS_DISABLED;

                        case PartState.Hover:
                            return Win32.SCRBS_HOVER;
                    }
                    break;

                case SBPart.LowerTrack:
                    switch (_lowerTrackState)
                    {
                        case PartState.Normal:
                            return Win32.SCRBS_NORMAL;

                        case PartState.Hot:
                            return Win32.SCRBS_HOT;

                        case PartState.Pressed:
                            return Win32.SCRBS_PRESSED;

                        case PartState.Disabled:
                            return Win32.SCRBS_DISABLED;

                        case PartState.Hover:
                            return Win32.SCRBS_HOVER;
                    }
                    break;

                case SBPart.UpperTrack:
                    switch (_upperTrackState)
                    {
                        case PartState.Normal:
                            return Win32.SCRBS_NORMAL;

                        case PartState.Hot:
                            return Win32.SCRBS_HOT;

                        case PartState.Pressed:
                            return Win32.SCRBS_PRESSED;

                        case PartState.Disabled:
                            return Win32.SCRBS_DISABLED;

                        case PartState.Hover:
                            return Win32.SCRBS_HOVER;
                    }
                    break;

                case SBPart.Thumb:
                    switch (_thumbState)
                    {
                        case PartState.Normal:
                            return Win32.SCRBS_NORMAL;

                        case PartState.Hot:
                            return Win32.SCRBS_HOT;

                        case PartState.Pressed:
                            return Win32.SCRBS_PRESSED;

                        case PartState.Hover:
                            return Win32.SCRBS_HOVER;
                    }
                    break;

                case SBPart.Left:
                    switch (_lowerArrState)
                    {
                        case PartState.Normal:
                            return Win32.ABS_LEFTNORMAL;

                        case PartState.Hot:
                            return Win32.ABS_LEFTHOT;

                        case PartState.Pressed:
                            return Win32.ABS_LEFTPRESSED;

                        case PartState.Disabled:
                            return Win32.ABS_LEFTDISABLED;

                        case PartState.Hover:
                            return Win32.ABS_LEFTHOVER;
                    }
                    break;

                case SBPart.Right:
                    switch (_upperArrState)
                    {
                        case PartState.Normal:
                            return Win32.ABS_RIGHTNORMAL;

                        case PartState.Hot:
                            return Win32.ABS_RIGHTHOT;

                        case PartState.Pressed:
                            return Win32.ABS_RIGHTPRESSED;

                        case PartState.Disabled:
                            return Win32.ABS_RIGHTDISABLED;

                        case PartState.Hover:
                            return Win32.ABS_RIGHTHOVER;
                    }
                    break;

                case SBPart.Up:
                    switch (_lowerArrState)
                    {
                        case PartState.Normal:
                            return Win32.ABS_UPNORMAL;

                        case PartState.Hot:
                            return Win32.ABS_UPHOT;

                        case PartState.Pressed:
                            return Win32.ABS_UPPRESSED;

                        case PartState.Disabled:
                            return Win32.ABS_UPDISABLED;

                        case PartState.Hover:
                            return Win32.ABS_UPHOVER;
                    }
                    break;

                case SBPart.Down:
                    switch (_upperArrState)
                    {
                        case PartState.Normal:
                            return Win32.ABS_DOWNNORMAL;

                        case PartState.Hot:
                            return Win32.ABS_DOWNHOT;

                        case PartState.Pressed:
                            return Win32.ABS_DOWNPRESSED;

                        case PartState.Disabled:
                            return Win32.ABS_DOWNDISABLED;

                        case PartState.Hover:
                            return Win32.ABS_DOWNHOVER;
                    }
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Classic look: track segments filled with the fixed colors, arrows drawn by
        /// ControlPaint.DrawScrollButton and the thumb as a raised 3D border. An empty layout just
        /// fills BackColor.
        /// </summary>
        private void DrawClassicSB(Graphics g, Rectangle rc)
        {
            if (_empty)
            {
                Brush fillBrush = new SolidBrush(BackColor);
                g.FillRectangle(fillBrush, rc);
                fillBrush.Dispose();
                return;
            }

            // Segments here run to the drawn thumb rather than its hit area, and without a thumb
            // only lt spans the track while ut stays empty.
            Rectangle la = _lowerArrBounds, ua = _upperArrBounds, lt, ut;
            bool thumbVisible = _thumbVisible && !_disabledScroll;

            if (!_vertical)
            {
                // horizontal
                if (thumbVisible)
                {
                    lt = new Rectangle(la.Right, la.Top, _thumbBounds.Left - la.Right, la.Height);
                    ut = new Rectangle(_thumbBounds.Right, la.Top, ua.Left - _thumbBounds.Right, la.Height);
                }
                else
                {
                    lt = new Rectangle(la.Right, la.Top, ua.Left - la.Right, la.Height);
                    ut = Rectangle.Empty;
                }
            }
            else
            {
                // vertical
                if (thumbVisible)
                {
                    lt = new Rectangle(la.Left, la.Bottom, la.Width, _thumbBounds.Top - la.Bottom);
                    ut = new Rectangle(la.Left, _thumbBounds.Bottom, la.Width, ua.Top - _thumbBounds.Bottom);
                }
                else
                {
                    lt = new Rectangle(la.Left, la.Bottom, la.Width, ua.Top - la.Bottom);
                    ut = Rectangle.Empty;
                }
            }

            Brush normalTrackBrush = new SolidBrush(NormalTrackColor);

            // The pressed color goes only to the segment whose state is Pressed; the other keeps
            // the normal color.
            if (_lowerTrackState == PartState.Pressed || _upperTrackState == PartState.Pressed)
            {
                Brush pressedTrackBrush = new SolidBrush(PressedTrackColor);
                if (lt.Width > 0 && lt.Height > 0)
                {
                    g.FillRectangle(_lowerTrackState == PartState.Pressed ? pressedTrackBrush : normalTrackBrush, lt);
                }
                if (ut.Width > 0 && ut.Height > 0)
                {
                    g.FillRectangle(_upperTrackState == PartState.Pressed ? pressedTrackBrush : normalTrackBrush, ut);
                }
                pressedTrackBrush.Dispose();
            }
            else
            {
                if (lt.Width > 0 && lt.Height > 0)
                {
                    g.FillRectangle(normalTrackBrush, lt);
                }
                if (ut.Width > 0 && ut.Height > 0)
                {
                    g.FillRectangle(normalTrackBrush, ut);
                }
            }

            normalTrackBrush.Dispose();

            // arrows
            if (!_vertical)
            {
                System.Windows.Forms.ControlPaint.DrawScrollButton(g, la, ScrollButton.Left, GetButtonState(_lowerArrState));
                System.Windows.Forms.ControlPaint.DrawScrollButton(g, ua, ScrollButton.Right, GetButtonState(_upperArrState));
            }
            else
            {
                System.Windows.Forms.ControlPaint.DrawScrollButton(g, la, ScrollButton.Up, GetButtonState(_lowerArrState));
                System.Windows.Forms.ControlPaint.DrawScrollButton(g, ua, ScrollButton.Down, GetButtonState(_upperArrState));
            }

            // thumb
            if (thumbVisible)
            {
                // Only a raised border is drawn for the thumb; no fill is applied inside it here.
                System.Windows.Forms.ControlPaint.DrawBorder3D(g, _thumbBounds, Border3DStyle.Raised, Border3DSide.All);
            }
        }

        /// <summary>
        /// Pressed arrows draw flat and disabled ones inactive; Hot, Hover and Normal all draw as
        /// normal.
        /// </summary>
        private ButtonState GetButtonState(PartState arrState)
        {
            switch (arrState)
            {
                case PartState.Pressed: return ButtonState.Flat;
                case PartState.Disabled: return ButtonState.Inactive;
            }

            return ButtonState.Normal;
        }

        /// <summary>
        /// Unless forced, recomputes from the current cursor position only while no mouse button is
        /// down, so a press or drag keeps its Pressed states; returns whether any state changed.
        /// </summary>
        internal bool UpdatePartStates(bool forced = false)
        {
            return (forced || Control.MouseButtons == MouseButtons.None) && UpdatePartStates(PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// Recomputes all part states for a point in client coordinates. A disabled control or a
        /// range smaller than LargeChange disables every part; otherwise every part is Hover when
        /// the point is in the active area and the one part under it becomes Hot. Fields are
        /// written only when something changed.
        /// </summary>
        internal bool UpdatePartStates(Point pt)
        {
            PartState thumbState = PartState.Normal, trackState = PartState.Normal;
            PartState lowerTrackState = PartState.Normal, upperTrackState = PartState.Normal;
            PartState lowerArrState = PartState.Normal, upperArrState = PartState.Normal;

            // LargeChange here is the capped property: for 0..5 with step 10, 5 < 6 disables
            // scrolling.
            if (!Enabled || _maximum - _minimum < LargeChange)
            {
                _disabledScroll = true;
                thumbState = PartState.Disabled;
                trackState = PartState.Disabled;
                lowerTrackState = PartState.Disabled;
                upperTrackState = PartState.Disabled;
                lowerArrState = PartState.Disabled;
                upperArrState = PartState.Disabled;
            }
            else
            {
                _disabledScroll = false;

                if (_activeBounds.Contains(pt))
                {
                    thumbState = PartState.Hover;
                    trackState = PartState.Hover;
                    lowerTrackState = PartState.Hover;
                    upperTrackState = PartState.Hover;
                    lowerArrState = PartState.Hover;
                    upperArrState = PartState.Hover;
                }

                // Arrows are tested first; the track segments are derived from the thumb hit area,
                // so a point in the track between the arrows falls in the lower segment, the thumb
                // or the upper segment.
                Rectangle la = _lowerArrBounds, ua = _upperArrBounds;

                if (la.Contains(pt))
                {
                    lowerArrState = PartState.Hot;
                }
                else if (ua.Contains(pt))
                {
                    upperArrState = PartState.Hot;
                }
                else if (_thumbVisible)
                {
                    Rectangle ta = _thumbActiveBounds;

                    if (ta.Contains(pt))
                    {
                        thumbState = PartState.Hot;
                    }
                    else
                    {
                        Rectangle lt, ut;

                        if (!_vertical)
                        {
                            // horizontal
                            lt = new Rectangle(la.Right, la.Top, ta.Left - la.Right, la.Height);
                            ut = new Rectangle(ta.Right, la.Top, ua.Left - ta.Right, la.Height);
                        }
                        else
                        {
                            // vertical
                            lt = new Rectangle(la.Left, la.Bottom, la.Width, ta.Top - la.Bottom);
                            ut = new Rectangle(la.Left, ta.Bottom, la.Width, ua.Top - ta.Bottom);
                        }

                        if (lt.Contains(pt))
                        {
                            lowerTrackState = PartState.Hot;
                        }
                        else if (ut.Contains(pt))
                        {
                            upperTrackState = PartState.Hot;
                        }
                    }
                }
            }

            // A change in arrow or whole-track state always counts; thumb and segment differences
            // count only when a thumb is shown.
            if (lowerArrState != _lowerArrState || upperArrState != _upperArrState || trackState != _trackState ||
              _thumbVisible && (thumbState != _thumbState || lowerTrackState != _lowerTrackState || upperTrackState != _upperTrackState))
            {
                _thumbState = thumbState;
                _trackState = trackState;
                _lowerTrackState = lowerTrackState;
                _upperTrackState = upperTrackState;
                _lowerArrState = lowerArrState;
                _upperArrState = upperArrState;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the thumb to match _value and returns whether it moved. The fraction (value - min)
        /// / (max - min - LargeChange + 1), capped at 1, is applied to the free travel, track
        /// length minus thumb length. Example: 0..100, step 10, value 45 gives 45 / 91 = 0.495;
        /// with 180 pixels of travel the thumb sits 89 pixels past the lower arrow.
        /// </summary>
        internal bool UpdateThumbPosition()
        {
            Rectangle ra = _activeBounds;
            double thumbPos = Math.Min(1, (double)(_value - _minimum) / (_maximum - _minimum - _largeChange + 1));
            bool updated = false;

            if (!_vertical)
            {
                // horizontal
                int thickness = _lowerArrBounds.Width;
                int taX = _thumbActiveBounds.X;
                // delta keeps the drawn thumb's padding offset while the hit area moves.
                int delta = _thumbBounds.X - taX;
                int dx = (int)((ra.Width - thickness - thickness - _thumbActiveBounds.Width) * thumbPos + .5);
                int newX;

                // Horizontal right-to-left measures from the right end, so the minimum value puts
                // the thumb next to the right arrow; vertical bars are not mirrored.
                if (RightToLeft == RightToLeft.Yes)
                {
                    newX = ra.Right - thickness - dx - _thumbActiveBounds.Width;
                }
                else
                {
                    newX = ra.X + thickness + dx;
                }

                if (taX != newX)
                {
                    _thumbActiveBounds.X = newX;
                    _thumbBounds.X = newX + delta;
                    updated = true;
                }
            }
            else
            {
                // vertical
                int thickness = _lowerArrBounds.Height;
                int taY = _thumbActiveBounds.Y;
                int delta = _thumbBounds.Y - taY;
                int dy = (int)((ra.Height - thickness - thickness - _thumbActiveBounds.Height) * thumbPos + .5);
                int newY = ra.Y + thickness + dy;

                if (taY != newY)
                {
                    _thumbActiveBounds.Y = newY;
                    _thumbBounds.Y = newY + delta;
                    updated = true;
                }
            }

            return updated;
        }

        /// <summary>
        /// Handles a left press inside the active area of an enabled bar. Arrows and track segments
        /// get the Pressed state, step once through PerformClick and start the repeat timer; the
        /// thumb starts a drag. Returns true when the press was taken, which keeps OnMouseDown from
        /// calling the base handler.
        /// </summary>
        private bool ProcessMouseDown(MouseEventArgs e)
        {
            Point pt = e.Location;

            // Other buttons, a disabled bar or a point on the margin are left to the base handler.
            if (e.Button != MouseButtons.Left || _disabledScroll || !_activeBounds.Contains(pt))
            {
                return false;
            }

            // Any previous repeat is stopped first, so auto-scroll restarts from the first delay.
            _timer.Enabled = false;
            _autoScrollPart = SBPart.None;

            // Hover and hot states are refreshed for the press point, then the pressed part
            // overrides its own state.
            bool updated = UpdatePartStates(pt);
            bool capture = false;

            Rectangle la = _lowerArrBounds, ua = _upperArrBounds;

            if (la.Contains(pt))
            {
                _pressedPart = SBPart.LowerArrow;
                _lowerArrState = PartState.Pressed;

                // PerformClick redraws when the thumb moved; otherwise a redraw is still needed to
                // show the pressed state.
                if (!PerformClick())
                {
                    Redraw(true);
                }

                // The first repeat waits FirstScrollDelay milliseconds, at least 10; Timer_Tick
                // then switches to the repeat interval.
                _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.FirstScrollDelay]);
                _timer.Enabled = true;
                return true;
            }
            else if (ua.Contains(pt))
            {
                _pressedPart = SBPart.UpperArrow;
                _upperArrState = PartState.Pressed;

                if (!PerformClick())
                {
                    Redraw(true);
                }

                _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.FirstScrollDelay]);
                _timer.Enabled = true;
                return true;
            }
            else if (_thumbVisible)
            {
                Rectangle ta = _thumbActiveBounds;

                if (ta.Contains(pt))
                {
                    _pressedPart = SBPart.Thumb;
                    _thumbState = PartState.Pressed;
                    // Drag start: ProcessMouseMove measures offsets from this point and location.
                    // The starting value is capped at Maximum - LargeChange + 1, the highest value
                    // the thumb reaches; with 0..100 and step 10, 95 becomes 91.
                    _thumbClickXY = pt;
                    _thumbClickAB = _thumbActiveBounds.Location;
                    _thumbValue = _value;
                    int max = _maximum - _largeChange + 1;
                    if (_thumbValue > max)
                    {
                        _thumbValue = max;
                    }

                    // ThumbTrack with equal old and new values marks the start of the drag.
                    ScrollEventArgs se = new ScrollEventArgs(ScrollEventType.ThumbTrack, _value, _value,
                      _vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll);
                    RaiseScroll(se);

                    Redraw(true);
                    return true;
                }
                else
                {
                    Rectangle lt, ut;

                    if (!_vertical)
                    {
                        // horizontal
                        lt = new Rectangle(la.Right, la.Top, ta.Left - la.Right, la.Height);
                        ut = new Rectangle(ta.Right, la.Top, ua.Left - ta.Right, la.Height);
                    }
                    else
                    {
                        // vertical
                        lt = new Rectangle(la.Left, la.Bottom, la.Width, ta.Top - la.Bottom);
                        ut = new Rectangle(la.Left, ta.Bottom, la.Width, ua.Top - ta.Bottom);
                    }

                    if (lt.Contains(pt))
                    {
                        _pressedPart = SBPart.LowerTrack;
                        _lowerTrackState = PartState.Pressed;

                        if (!PerformClick())
                        {
                            Redraw(true);
                        }

                        _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.FirstScrollDelay]);
                        _timer.Enabled = true;
                        return true;
                    }
                    else if (ut.Contains(pt))
                    {
                        _pressedPart = SBPart.UpperTrack;
                        _upperTrackState = PartState.Pressed;

                        if (!PerformClick())
                        {
                            Redraw(true);
                        }

                        _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.FirstScrollDelay]);
                        _timer.Enabled = true;
                        return true;
                    }
                }
            }
            else
            {
                // Without a thumb the press is still recorded as a thumb press, so the following
                // release is consumed; ProcessMouseUp then raises no events for it.
                _pressedPart = SBPart.Thumb;
                capture = true;
            }

            if (updated)
            {
                Redraw(true);
            }

            return capture;
        }

        /// <summary>
        /// Ends what ProcessMouseDown started: stops the repeat, finishes a thumb drag with
        /// ThumbPosition and EndScroll or raises EndScroll for arrows and segments, then restores
        /// states from the release point. Returns true for each left release after a recorded
        /// press.
        /// </summary>
        private bool ProcessMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _pressedPart == SBPart.None)
            {
                return false;
            }

            _timer.Enabled = false;
            _autoScrollPart = SBPart.None;

            ScrollOrientation orientation = _vertical ? ScrollOrientation.VerticalScroll
              : ScrollOrientation.HorizontalScroll;

            if (_pressedPart == SBPart.Thumb)
            {
                _pressedPart = SBPart.None;

                if (_thumbVisible)
                {
                    RaiseScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, _value, _value, orientation));
                    RaiseScroll(new ScrollEventArgs(ScrollEventType.EndScroll, _value, _value, orientation));
                    // During a drag the thumb follows the mouse in pixels; here it snaps to the
                    // position for the final value, painted at once by Update.
                    if (UpdateThumbPosition())
                    {
                        Redraw(true);
                        Update();
                    }
                }
            }

            // States are refreshed from the release point, so the Pressed state is replaced by Hot
            // or Hover and the change is drawn with a fade.
            bool updated = UpdatePartStates(e.Location);

            switch (_pressedPart)
            {
                case SBPart.LowerArrow:
                case SBPart.UpperArrow:
                case SBPart.LowerTrack:
                case SBPart.UpperTrack:
                    _pressedPart = SBPart.None;
                    RaiseScroll(new ScrollEventArgs(ScrollEventType.EndScroll, _value, _value, orientation));
                    break;
            }

            if (updated)
            {
                Redraw(false);
            }

            return true;
        }

        /// <summary>
        /// With no button, updates hover states. With the left button after a recorded press,
        /// arrows and segments switch between Pressed and Hot as the pointer enters or leaves them,
        /// and a thumb press drags the thumb and converts the pixel offset into a value offset.
        /// </summary>
        internal void ProcessMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.None)
            {
                if (UpdatePartStates(e.Location))
                {
                    Redraw(false);
                }
            }
            else if (e.Button == MouseButtons.Left && _pressedPart != SBPart.None)
            {
                PartState state;
                Point pt = e.Location;

                switch (_pressedPart)
                {
                    case SBPart.LowerArrow:
                        state = _lowerArrBounds.Contains(pt) ? PartState.Pressed : PartState.Hot;
                        if (state != _lowerArrState)
                        {
                            _lowerArrState = state;
                            Redraw(false);
                        }
                        break;

                    case SBPart.UpperArrow:
                        state = _upperArrBounds.Contains(pt) ? PartState.Pressed : PartState.Hot;
                        if (state != _lowerArrState)
                        {
                            _upperArrState = state;
                            Redraw(false);
                        }
                        break;

                    case SBPart.LowerTrack:
                        // Segment bounds are computed from the current thumb position, which moves
                        // during auto-repeat.
                        state = GetLowerTrackBounds().Contains(pt) ? PartState.Pressed : PartState.Hot;
                        if (state != _lowerTrackState)
                        {
                            _lowerTrackState = state;
                            Redraw(false);
                        }
                        break;

                    case SBPart.UpperTrack:
                        state = GetUpperTrackBounds().Contains(pt) ? PartState.Pressed : PartState.Hot;
                        if (state != _upperTrackState)
                        {
                            _upperTrackState = state;
                            Redraw(false);
                        }
                        break;

                    case SBPart.Thumb:
                        if (_thumbVisible)
                        {
                            int delta = 0;

                            ScrollOrientation so;
                            // max is the highest value a drag can reach, Maximum - LargeChange +
                            // 1.
                            int max = _maximum - _largeChange + 1;
                            Rectangle ra = _activeBounds;

                            if (!_vertical)
                            {
                                so = ScrollOrientation.HorizontalScroll;
                                // A perpendicular distance from the press point over
                                // MaxDistanceToThumb leaves the offset at zero, putting the thumb
                                // back at its start.
                                if (Math.Abs(e.Location.Y - _thumbClickXY.Y) <= MaxDistanceToThumb)
                                {
                                    delta = e.Location.X - _thumbClickXY.X;
                                }

                                // horizontal
                                int thickness = _lowerArrBounds.Width;
                                ra.X += thickness;
                                ra.Width -= thickness + thickness;

                                // The thumb position is the start location plus the offset,
                                // clamped so the thumb stays between the arrows.
                                int x = _thumbClickAB.X + delta;

                                if (x < ra.X)
                                {
                                    x = ra.X;
                                }

                                if (x + _thumbActiveBounds.Width > ra.Right)
                                {
                                    x = ra.Right - _thumbActiveBounds.Width;
                                }

                                if (x != _thumbActiveBounds.X)
                                {
                                    thickness = _thumbBounds.X - _thumbActiveBounds.X;
                                    _thumbActiveBounds.X = x;
                                    _thumbBounds.X = x + thickness;
                                    Redraw(true);
                                    // Update paints at once so the thumb tracks the mouse without
                                    // waiting for queued messages.
                                    Update();
                                }

                                // Pixels become value units over the free travel, rounded half
                                // away from zero: with 0..100, step 10 (values up to 91) and 180
                                // pixels of travel, a 45-pixel move gives 45 * 91 / 180 = 22.75,
                                // so 23.
                                thickness = ra.Width - _thumbActiveBounds.Width;
                                double deltaValue = (double)delta * (max - _minimum) / thickness;
                                delta = (int)(deltaValue < 0 ? deltaValue - 0.5 : deltaValue + 0.5);

                                // In right-to-left a move to the right lowers the value, matching
                                // the mirrored thumb placement.
                                if (RightToLeft == RightToLeft.Yes)
                                {
                                    delta = -delta;
                                }
                            }
                            else
                            {
                                so = ScrollOrientation.VerticalScroll;
                                if (Math.Abs(e.Location.X - _thumbClickXY.X) <= MaxDistanceToThumb)
                                {
                                    delta = e.Location.Y - _thumbClickXY.Y;
                                }

                                // vertical
                                int thickness = _lowerArrBounds.Height;
                                ra.Y += thickness;
                                ra.Height -= thickness + thickness;

                                int y = _thumbClickAB.Y + delta;

                                if (y < ra.Y)
                                {
                                    y = ra.Y;
                                }

                                if (y + _thumbActiveBounds.Height > ra.Bottom)
                                {
                                    y = ra.Bottom - _thumbActiveBounds.Height;
                                }

                                if (y != _thumbActiveBounds.Y)
                                {
                                    thickness = _thumbBounds.Y - _thumbActiveBounds.Y;
                                    _thumbActiveBounds.Y = y;
                                    _thumbBounds.Y = y + thickness;
                                    Redraw(true);
                                    Update();
                                }

                                thickness = ra.Height - _thumbActiveBounds.Height;
                                double deltaValue = (double)delta * (max - _minimum) / thickness;
                                delta = (int)(deltaValue < 0 ? deltaValue - 0.5 : deltaValue + 0.5);
                            }

                            // The new value is the drag start value plus the offset, clamped to
                            // Minimum and max.
                            int value = _thumbValue + delta;

                            if (value < _minimum)
                            {
                                value = _minimum;
                            }

                            if (value > max)
                            {
                                value = max;
                            }

                            // Scroll carries the old and new values before _value changes; the
                            // computed value is stored as is rather than read back from the event
                            // args as PerformClick does.
                            if (_value != value)
                            {
                                RaiseScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, _value, value, so));
                                _value = value;
                                RaiseValueChanged();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The first tick after a press ends the FirstScrollDelay wait: it records the pressed part
        /// and switches to the arrow or track repeat interval, or stops the timer for anything
        /// else. Each tick then steps once, but only while the pointer is over the auto-scroll
        /// part; a track segment shrinks as the thumb approaches, so repeats stop when the thumb
        /// reaches the pointer.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            SBPart part = _pressedPart;

            if (_autoScrollPart == SBPart.None && part != SBPart.None)
            {
                _autoScrollPart = part;

                switch (part)
                {
                    case SBPart.LowerArrow:
                    case SBPart.UpperArrow:
                        _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.ArrowScrollInterval]);
                        break;

                    case SBPart.LowerTrack:
                    case SBPart.UpperTrack:
                        _timer.Interval = Math.Max(10, _style.ConstSet[StyleConst.TrackScrollInterval]);
                        break;

                    default:
                        _timer.Enabled = false;
                        break;
                }
            }

            // The cursor position is read fresh, since timer ticks carry no mouse data.
            if (GetAutoScrollBounds().Contains(PointToClient(Control.MousePosition)))
            {
                PerformClick();
            }
        }

        /// <summary>
        /// Steps _value for the pressed part: arrows by SmallChange, segments by LargeChange, lower
        /// parts down and upper parts up. The result is clamped to Minimum and Maximum -
        /// LargeChange + 1 and passed through Scroll, whose NewValue is then taken. Returns true
        /// only when the thumb moved and a redraw was requested.
        /// </summary>
        private bool PerformClick()
        {
            int deltaValue = 0;
            ScrollEventType type = ScrollEventType.EndScroll;
            // Only horizontal bars mirror: in right-to-left the left parts increase the value.
            bool isMirrored = !_vertical && RightToLeft == RightToLeft.Yes;

            switch (_pressedPart)
            {
                case SBPart.LowerArrow:
                    if (!isMirrored)
                    {
                        type = ScrollEventType.SmallDecrement;
                        deltaValue = -SmallChange;
                    }
                    else
                    {
                        type = ScrollEventType.SmallIncrement;
                        deltaValue = SmallChange;
                    }
                    break;

                case SBPart.UpperArrow:
                    if (!isMirrored)
                    {
                        type = ScrollEventType.SmallIncrement;
                        deltaValue = SmallChange;
                    }
                    else
                    {
                        type = ScrollEventType.SmallDecrement;
                        deltaValue = -SmallChange;
                    }
                    break;

                case SBPart.LowerTrack:
                    if (!isMirrored)
                    {
                        type = ScrollEventType.LargeDecrement;
                        deltaValue = -LargeChange;
                    }
                    else
                    {
                        type = ScrollEventType.LargeIncrement;
                        deltaValue = LargeChange;
                    }
                    break;

                case SBPart.UpperTrack:
                    if (!isMirrored)
                    {
                        type = ScrollEventType.LargeIncrement;
                        deltaValue = LargeChange;
                    }
                    else
                    {
                        type = ScrollEventType.LargeDecrement;
                        deltaValue = -LargeChange;
                    }
                    break;
            }

            // No stepping part or a zero step does nothing and raises no event.
            if (deltaValue == 0)
            {
                return false;
            }

            int oldValue = _value;
            int newValue = oldValue + deltaValue;

            if (newValue < _minimum)
            {
                newValue = _minimum;
            }

            // Example: 0..100, step 10, value 85 and an upper segment click gives 95, clamped to
            // 91.
            int max = _maximum - _largeChange + 1;

            if (newValue > max)
            {
                newValue = max;
            }

            ScrollEventArgs se = new ScrollEventArgs(type, oldValue, newValue,
              _vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll);

            RaiseScroll(se);

            // Scroll handlers can replace NewValue, and the value after they run is the one
            // stored.
            newValue = se.NewValue;

            bool updated = false;

            if (newValue != oldValue)
            {
                _value = newValue;

                if (UpdateThumbPosition())
                {
                    Redraw(true);
                    updated = true;
                }

                // ValueChanged is raised whenever the value changed, even when the thumb stayed in
                // place.
                RaiseValueChanged();
            }

            return updated;
        }

        /// <summary>
        /// Hit area for auto-repeat; Empty for the thumb or no part, so Timer_Tick never steps for
        /// them.
        /// </summary>
        private Rectangle GetAutoScrollBounds()
        {
            switch (_autoScrollPart)
            {
                case SBPart.LowerArrow: return _lowerArrBounds;
                case SBPart.UpperArrow: return _upperArrBounds;
                case SBPart.LowerTrack: return GetLowerTrackBounds();
                case SBPart.UpperTrack: return GetUpperTrackBounds();
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// The lower segment spans from the lower arrow to the thumb's hit area and has zero length
        /// when the thumb touches that arrow.
        /// </summary>
        private Rectangle GetLowerTrackBounds()
        {
            if (!_vertical)
            {
                // horizontal
                return new Rectangle(_lowerArrBounds.Right, _lowerArrBounds.Top,
                  _thumbActiveBounds.Left - _lowerArrBounds.Right, _lowerArrBounds.Height);
            }

            // vertical
            return new Rectangle(_lowerArrBounds.Left, _lowerArrBounds.Bottom,
              _lowerArrBounds.Width, _thumbActiveBounds.Top - _lowerArrBounds.Bottom);
        }

        /// <summary>
        /// The upper segment spans from the thumb's hit area to the upper arrow.
        /// </summary>
        private Rectangle GetUpperTrackBounds()
        {
            if (!_vertical)
            {
                // horizontal
                return new Rectangle(_thumbActiveBounds.Right, _upperArrBounds.Top,
                  _upperArrBounds.Left - _thumbActiveBounds.Right, _upperArrBounds.Height);
            }

            // vertical
            return new Rectangle(_upperArrBounds.Left, _thumbActiveBounds.Bottom,
              _upperArrBounds.Width, _upperArrBounds.Top - _thumbActiveBounds.Bottom);
        }

        /// <summary>
        /// Applies a theme: SmoothTransitions and UseSystemStyle are read first, defaulting to
        /// false and true, and with system style nothing else is loaded. Otherwise the style is
        /// filled from the theme through UpdateStyle. A null theme only calls Refresh on the style
        /// and leaves both flags as they are.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            C1ThemeProxy tp = null;

            if (newTheme != null)
            {
                tp = new C1ThemeProxy(newTheme);
                SmoothTransitions = tp.GetBool(sRoot + "SmoothTransitions", false);
                UseSystemStyle = tp.GetBool(sRoot + "UseSystemStyle", true);

                if (UseSystemStyle)
                {
                    return;
                }
            }

            ScrollBarStyle sbs = _style;

            if (tp != null)
            {
                UpdateStyle(tp, sbs);
            }
            else
            {
                sbs.Refresh();
            }
        }

        /// <summary>
        /// Refreshes the style and then overwrites each constant, brush, color and glyph that the
        /// theme defines at its path; entries the theme lacks keep what Refresh left. EndUpdate
        /// sits in finally so it runs even if a load throws.
        /// </summary>
        internal void UpdateStyle(C1ThemeProxy tp, ScrollBarStyle sbs)
        {
            sbs.BeginUpdate();
            try
            {
                sbs.Refresh();

                LoadInt(tp, sbs, StyleConst.AnimationDuration, sCommon + "AnimationDuration");
                LoadInt(tp, sbs, StyleConst.FirstScrollDelay, sCommon + "FirstScrollDelay");
                LoadInt(tp, sbs, StyleConst.ArrowScrollInterval, sCommon + "ArrowScrollInterval");
                LoadInt(tp, sbs, StyleConst.TrackScrollInterval, sCommon + "TrackScrollInterval");
                LoadInt(tp, sbs, StyleConst.MarginInner, sCommon + "MarginInner");
                LoadInt(tp, sbs, StyleConst.MarginOuter, sCommon + "MarginOuter");
                LoadInt(tp, sbs, StyleConst.MarginAlong, sCommon + "MarginAlong");

                LoadBrush(tp, sbs, StyleBrush.HMarginInner, sCommon + "MarginInnerBrushHorz");
                LoadBrush(tp, sbs, StyleBrush.VMarginInner, sCommon + "MarginInnerBrushVert");
                LoadBrush(tp, sbs, StyleBrush.HBackground, sCommon + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VBackground, sCommon + "BackgroundVert");

                LoadBrush(tp, sbs, StyleBrush.HTrackNormal, sTrack + sDefault + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VTrackNormal, sTrack + sDefault + "BackgroundVert");
                LoadBrush(tp, sbs, StyleBrush.HTrackDisabled, sTrack + sDisabled + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VTrackDisabled, sTrack + sDisabled + "BackgroundVert");
                LoadBrush(tp, sbs, StyleBrush.HTrackHot, sTrack + sHot + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VTrackHot, sTrack + sHot + "BackgroundVert");
                // The pressed brushes and colors come from the HotPressed theme entries.
                LoadBrush(tp, sbs, StyleBrush.HTrackPressed, sTrack + sHotPressed + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VTrackPressed, sTrack + sHotPressed + "BackgroundVert");
                LoadBrush(tp, sbs, StyleBrush.HTrackHover, sTrack + sHover + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VTrackHover, sTrack + sHover + "BackgroundVert");

                LoadInt(tp, sbs, StyleConst.ButtonSize, sButtons + "Size");

                LoadGlyph(tp, sbs, StyleGlyph.ArrowLeft, sButtons + "ArrowLeftGlyph");
                LoadGlyph(tp, sbs, StyleGlyph.ArrowRight, sButtons + "ArrowRightGlyph");
                LoadGlyph(tp, sbs, StyleGlyph.ArrowUp, sButtons + "ArrowUpGlyph");
                LoadGlyph(tp, sbs, StyleGlyph.ArrowDown, sButtons + "ArrowDownGlyph");

                LoadBrush(tp, sbs, StyleBrush.HButtonNormal, sButtons + sDefault + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VButtonNormal, sButtons + sDefault + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ArrowGlyphNormal, sButtons + sDefault + "ArrowColor");
                LoadColor(tp, sbs, StyleColor.ButtonBorderNormal, sButtons + sDefault + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ButtonCornerNormal, sButtons + sDefault + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HButtonDisabled, sButtons + sDisabled + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VButtonDisabled, sButtons + sDisabled + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ArrowGlyphDisabled, sButtons + sDisabled + "ArrowColor");
                LoadColor(tp, sbs, StyleColor.ButtonBorderDisabled, sButtons + sDisabled + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ButtonCornerDisabled, sButtons + sDisabled + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HButtonHot, sButtons + sHot + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VButtonHot, sButtons + sHot + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ArrowGlyphHot, sButtons + sHot + "ArrowColor");
                LoadColor(tp, sbs, StyleColor.ButtonBorderHot, sButtons + sHot + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ButtonCornerHot, sButtons + sHot + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HButtonPressed, sButtons + sHotPressed + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VButtonPressed, sButtons + sHotPressed + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ArrowGlyphPressed, sButtons + sHotPressed + "ArrowColor");
                LoadColor(tp, sbs, StyleColor.ButtonBorderPressed, sButtons + sHotPressed + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ButtonCornerPressed, sButtons + sHotPressed + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HButtonHover, sButtons + sHover + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VButtonHover, sButtons + sHover + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ArrowGlyphHover, sButtons + sHover + "ArrowColor");
                LoadColor(tp, sbs, StyleColor.ButtonBorderHover, sButtons + sHover + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ButtonCornerHover, sButtons + sHover + "CornerColor");

                LoadInt(tp, sbs, StyleConst.MinThumbSize, sThumb + "MinSize");
                LoadInt(tp, sbs, StyleConst.ThumbPaddingAlong, sThumb + "PaddingAlong");
                LoadInt(tp, sbs, StyleConst.ThumbPaddingAside, sThumb + "PaddingAside");

                LoadGlyph(tp, sbs, StyleGlyph.HThumbGrip, sThumb + "HGripGlyph");
                LoadGlyph(tp, sbs, StyleGlyph.VThumbGrip, sThumb + "VGripGlyph");

                LoadBrush(tp, sbs, StyleBrush.HThumbNormal, sThumb + sDefault + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VThumbNormal, sThumb + sDefault + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ThumbGripNormal, sThumb + sDefault + "GripColor");
                LoadColor(tp, sbs, StyleColor.ThumbBorderNormal, sThumb + sDefault + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ThumbCornerNormal, sThumb + sDefault + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HThumbHot, sThumb + sHot + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VThumbHot, sThumb + sHot + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ThumbGripHot, sThumb + sHot + "GripColor");
                LoadColor(tp, sbs, StyleColor.ThumbBorderHot, sThumb + sHot + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ThumbCornerHot, sThumb + sHot + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HThumbPressed, sThumb + sHotPressed + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VThumbPressed, sThumb + sHotPressed + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ThumbGripPressed, sThumb + sHotPressed + "GripColor");
                LoadColor(tp, sbs, StyleColor.ThumbBorderPressed, sThumb + sHotPressed + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ThumbCornerPressed, sThumb + sHotPressed + "CornerColor");

                LoadBrush(tp, sbs, StyleBrush.HThumbHover, sThumb + sHover + "BackgroundHorz");
                LoadBrush(tp, sbs, StyleBrush.VThumbHover, sThumb + sHover + "BackgroundVert");
                LoadColor(tp, sbs, StyleColor.ThumbGripHover, sThumb + sHover + "GripColor");
                LoadColor(tp, sbs, StyleColor.ThumbBorderHover, sThumb + sHover + "BorderColor");
                LoadColor(tp, sbs, StyleColor.ThumbCornerHover, sThumb + sHover + "CornerColor");
            }
            finally
            {
                sbs.EndUpdate();
            }
        }

        /// <summary>
        /// Theme paths are joined from these segments, so sThumb + sHot + "GripColor" gives
        /// C1ScrollBar\Thumb\Hot\GripColor.
        /// </summary>
        private const string sRoot = "C1ScrollBar\\";
        private const string sCommon = sRoot + "Common\\";
        private const string sTrack = sRoot + "Track\\";
        private const string sButtons = sRoot + "Buttons\\";
        private const string sThumb = sRoot + "Thumb\\";
        private const string sDefault = "Default\\";
        private const string sDisabled = "Disabled\\";
        private const string sHot = "Hot\\";
        private const string sHotPressed = "HotPressed\\";
        private const string sHover = "Hover\\";

        /// <summary>
        /// Each Load helper writes only when the theme has a value at the path, so absent keys
        /// never clear an entry.
        /// </summary>
        private static void LoadInt(C1ThemeProxy tp, ScrollBarStyle sbs, StyleConst styleConst, string path)
        {
            if (tp.HasValue(path))
            {
                sbs.ConstSet[styleConst] = tp.GetInt(path);
            }
        }

        /// <summary>
        /// A solid theme brush is stored as a plain color, with alpha 0 turned into Color.Empty;
        /// any other kind of theme brush is stored as is. A null result from CreateThemeBrush
        /// leaves the entry unchanged.
        /// </summary>
        private static void LoadBrush(C1ThemeProxy tp, ScrollBarStyle sbs, StyleBrush styleBrush, string path)
        {
            if (tp.HasValue(path))
            {
                ThemeBrushBase brush = ThemeBrushHelper.CreateThemeBrush(tp, path);
                if (brush != null)
                {
                    ThemeSolidBrush solidBrush = brush as ThemeSolidBrush;
                    if (solidBrush == null)
                    {
                        sbs.BrushSet.SetThemeBrush(styleBrush, brush);
                        return;
                    }

                    Color co = solidBrush.Color;
                    sbs.BrushSet.SetColor(styleBrush, co.A != 0 ? co : Color.Empty);
                }
            }
        }

        /// <summary>
        /// Same alpha rule as LoadBrush: a color with alpha 0 is stored as Color.Empty.
        /// </summary>
        private static void LoadColor(C1ThemeProxy tp, ScrollBarStyle sbs, StyleColor styleColor, string path)
        {
            if (tp.HasValue(path))
            {
                Color co = tp.GetColor(path);
                sbs.ColorSet[styleColor] = co.A != 0 ? co : Color.Empty;
            }
        }

        /// <summary>
        /// Passes the image from GetImage to the glyph set's Update with the flag false.
        /// </summary>
        private static void LoadGlyph(C1ThemeProxy tp, ScrollBarStyle sbs, StyleGlyph styleGlyph, string path)
        {
            if (tp.HasValue(path))
            {
                sbs.GlyphSet.Update(styleGlyph, tp.GetImage(path), false);
            }
        }
    }
}
