/*
 * Implements a base for Windows Forms controls that keep a virtual scroll offset and content size
 * and map them onto either native Win32 scroll bars or a ThemeScrollBars object. Scroll bar
 * messages, the mouse wheel and the property setters all end up in SetScrollPosition or
 * SetScrollSize. The offset is stored as zero or negative values, while the bars hold positive
 * ones. SetScrollSize pushes range and page sizes to the window several times, because showing or
 * hiding a bar changes the client size, and then re-applies the offset. SetScrollPosition either
 * copies existing pixels with ScrollWindowEx or invalidates, and the _settingScrollSize and
 * _settingScrollPos flags keep the size and position paths from re-entering each other.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Util;
using C1.Util.Win;
using C1.Win.Themes.Shared;

#pragma warning disable 1591

namespace C1.Framework
{
	/// <summary>
	/// Base class for controls supporting scrolling.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
	public abstract partial class ScrollableControl : Control
	{
		/// <summary>
		/// Bars requested by the user; the ScrollBars setter derives _sbHorz and _sbVert from it.
		/// </summary>
		private ScrollBars _scrollBars;
		private bool _sbHorz;
		private bool _sbVert;
		/// <summary>
		/// Cursor last assigned through Cursor; CursorInternal falls back to it when given null.
		/// </summary>
		private Cursor _userCursor;
		/// <summary>
		/// Content offset relative to the client area, the negated bar positions: a horizontal bar
		/// at 40 gives X = -40.
		/// </summary>
		private Point _scrollPos;
		/// <summary>
		/// Total content size in pixels, used as the scroll range (nMax) on each axis.
		/// </summary>
		private Size _scrollSize;
		/// <summary>
		/// Client size recorded at the end of the last native SetScrollSize; a mismatch with
		/// ClientSize forces a recompute even when the content size is unchanged, and Size.Empty
		/// always forces one.
		/// </summary>
		private Size _clientSize;
		/// <summary>
		/// Pixel step for line scrolls and for each wheel line; 10 by 10 unless changed through
		/// SmallChange.
		/// </summary>
		private Size _smallChange;
		/// <summary>
		/// When false, SB_THUMBTRACK messages are ignored and the content moves only on
		/// SB_THUMBPOSITION.
		/// </summary>
		private bool _track;
		/// <summary>
		/// When false, the position and size setters only store values; RedrawInternal re-applies
		/// them when set back to true.
		/// </summary>
		private bool _redraw;
		/// <summary>
		/// Permits the ScrollWindowEx pixel copy in SetScrollPosition; when false every scroll
		/// invalidates.
		/// </summary>
		private bool _useScrollWindow;
		/// <summary>
		/// Re-entrancy guard: true while the native SetScrollSize runs, and OnSizeChanged skips its
		/// recompute while it is set.
		/// </summary>
		private bool _settingScrollSize;
		/// <summary>
		/// True while SetScrollPosition calls OnScroll; SetScrollSize reads it to decide whether to
		/// zero the ranges first.
		/// </summary>
		private bool _settingScrollPos;
		private BorderStyle _borderStyle;
		private Color _borderColor;
		/// <summary>
		/// Last rectangle passed to OnInvalidated since the most recent paint; it is replaced
		/// rather than merged.
		/// </summary>
		private Rectangle _rcInvalid;
		/// <summary>
		/// When its Use flag is true, positions and sizes go to this object instead of the native
		/// bars.
		/// </summary>
		private ThemeScrollBars _themeScrollBars;

		// Scroll bars
		public const int SB_HORZ = 0;
		public const int SB_VERT = 1;
		public const int SB_CTL = 2;
		public const int SB_BOTH = 3;

		// Scroll commands
		public const int SB_LINEUP = 0;
		public const int SB_LINEDOWN = 1;
		public const int SB_PAGEUP = 2;
		public const int SB_PAGEDOWN = 3;
		public const int SB_THUMBPOSITION = 4;
		public const int SB_THUMBTRACK = 5;
		public const int SB_TOP = 6;
		public const int SB_BOTTOM = 7;
		public const int SB_ENDSCROLL = 8;

		// Window styles
		internal const int WS_BORDER = 0x00800000;
		internal const int WS_CLIPCHILDREN = 0x02000000;
		internal const int WS_VSCROLL = 0x00200000;
		internal const int WS_HSCROLL = 0x00100000;
		internal const int WS_EX_CLIENTEDGE = 0x00000200;
		internal const int WS_CLIPSIBLINGS = 0x04000000;
		/// <summary>
		/// Index passed to GetWindowLong to read the style bits, checked for WS_VSCROLL.
		/// </summary>
		internal const int GWL_STYLE = -16;

		// Messages
		public const int WM_SETREDRAW = 0x000B;
		public const int WM_HSCROLL = 0x0114;
		public const int WM_VSCROLL = 0x0115;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCHITTEST = 0x0084;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_NCMOUSEHOVER = 0x02A0;
		public const int WM_NCMOUSELEAVE = 0x02A2;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_NCMOUSEMOVE = 0x00A0;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_NCLBUTTONUP = 0x00A2;
		public const int WM_LBUTTONUP = 0x0202;

		// ScrollInfo masks
		internal const int SIF_RANGE = 0x0001;
		internal const int SIF_PAGE = 0x0002;
		internal const int SIF_POS = 0x0004;
		internal const int SIF_DISABLENOSCROLL = 0x0008;
		internal const int SIF_TRACKPOS = 0x0010;
		internal const int SIF_ALL = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS);

		// ScrollWindowEx flags
		internal const int SW_SCROLLCHILDREN = 0x0001;  // Scroll children within *lprcScroll.
		internal const int SW_INVALIDATE = 0x0002;  // Invalidate after scrolling
		internal const int SW_ERASE = 0x0004;  // If SW_INVALIDATE, don't send WM_ERASEBACKGROUND.
		internal const int SW_SMOOTHSCROLL = 0x0010;  // Use smooth scrolling

		// GetDCEx flags
		internal const int DCX_WINDOW = 0x00000001;  // The DC is for the full window.
		internal const int DCX_CACHE = 0x00000002;  // Returns a cached DC.
		internal const int DCX_NORESETATTRS = 0x00000004;  // Do not reset the attributes of this DC.
		internal const int DCX_CLIPCHILDREN = 0x00000008;  // Excludes the visible regions of all child windows below the window identified by hwnd.
		internal const int DCX_CLIPSIBLINGS = 0x00000010;  // Excludes the visible regions of all sibling windows above the window identified by hwnd.
		internal const int DCX_PARENTCLIP = 0x00000020;  // Uses the visible region of the parent window.
		internal const int DCX_EXCLUDERGN = 0x00000040;  // The clipping region identified by hrgnClip is excluded from the visible region of the returned DC.
		internal const int DCX_INTERSECTRGN = 0x00000080;  // The clipping region identified by hrgnClip is intersected with the visible region of the returned DC.
		internal const int DCX_EXCLUDEUPDATE = 0x00000100;
		internal const int DCX_INTERSECTUPDATE = 0x00000200;
		internal const int DCX_LOCKWINDOWUPDATE = 0x00000400;  // Allows drawing even if there is a LockWindowUpdate call in effect that would otherwise exclude this window. Used for drawing during tracking.
		internal const int DCX_VALIDATE = 0x00200000;  // When specified with DCX_INTERSECTUPDATE, causes the DC to be completely validated. Using this function with both DCX_INTERSECTUPDATE and DCX_VALIDATE is identical to using the BeginPaint function.

		/// <summary>
		/// Win32 RECT layout, which stores edges instead of a size; Rectangle(10, 20, 30, 40)
		/// becomes left 10, top 20, right 40, bottom 60, and converts back to the same Rectangle.
		/// </summary>
		private struct RECT
		{
			internal int left;
			internal int top;
			internal int right;
			internal int bottom;

			internal RECT(Rectangle rc)
			{
				left = rc.X;
				top = rc.Y;
				right = rc.Right;
				bottom = rc.Bottom;
			}
			internal int height { get { return bottom - top; } }
			internal int width { get { return right - left; } }
			public static implicit operator Rectangle(RECT rc) { return new Rectangle(rc.left, rc.top, rc.width, rc.height); }
			public static implicit operator RECT(Rectangle rc) { return new RECT(rc); }
		}

		/// <summary>
		/// Passed by ref to GetScrollInfo and SetScrollInfo, so its field order must match the
		/// native SCROLLINFO.
		/// </summary>
		private struct SCROLLINFO
		{
			internal uint cbSize;
			internal uint fMask;
			internal int nMin;
			internal int nMax;
			internal uint nPage;
			internal int nPos;
			internal int nTrackPos;

			internal SCROLLINFO(uint mask)
			{
				fMask = mask;
				// The native calls require cbSize to hold the structure size; fMask selects which
				// fields are read or written.
				cbSize = (uint)Marshal.SizeOf(typeof(SCROLLINFO));
				nMin = nMax = nPos = nTrackPos = 0;
				nPage = 0;
			}
		}

		[DllImport("user32.dll")]
		private static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref RECT rcScroll, ref RECT rcClip, IntPtr hrgnUpdate, IntPtr rcUpdate, uint flags);
		[DllImport("user32.dll")]
		private static extern bool GetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lParam);
		[DllImport("user32.dll")]
		private static extern int SetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lParam, int redraw);
		[DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		/// <summary>
		/// Used here only to switch WM_SETREDRAW off and on around the scroll size loop.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32")]
		internal extern static IntPtr GetWindowDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		internal extern static IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgnClip, uint flags);
		[DllImport("user32.dll")]
		internal extern static int ReleaseDC(IntPtr hWnd, IntPtr hdc);

		protected ScrollableControl()
			: base()
		{
			// UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together make all client
			// drawing happen double buffered in OnPaint.
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			_redraw = true;
			_track = true;
			_scrollPos = new Point(0, 0);
			_scrollSize = new Size(0, 0);
			_smallChange = new Size(10, 10);
			_userCursor = null;
			_useScrollWindow = true;

			// These run their setters before _themeScrollBars exists, so the null checks in
			// ScrollBars skip the themed path, and the value is copied over once the object is
			// created.
			BorderStyle = BorderStyle.Fixed3D;
			ScrollBars = ScrollBars.Both;

			// IsRtlScrollingSupported is virtual and is read here during base construction, so an
			// override runs before the derived constructor has set its own fields.
			_themeScrollBars = new ThemeScrollBars(this, IsRtlScrollingSupported);
			_themeScrollBars.ScrollBars = _scrollBars;
			BorderColor = System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder;
		}

		// Theme
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ThemeScrollBars ThemeScrollBars
		{
			get { return _themeScrollBars; }
			set { _themeScrollBars = value; }
		}

		// Default value changed
		[DefaultValue(""), Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		// Default value changed
		[DefaultValue(ScrollBars.Both), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ScrollBars ScrollBars
		{
			get { return _scrollBars; }
			set
			{
				_scrollBars = value;

				if (_themeScrollBars != null)
				{
					_themeScrollBars.ScrollBars = value;
				}
				// Both flags are true for ScrollBars.Both and both are false for ScrollBars.None.
				_sbHorz = _scrollBars == ScrollBars.Horizontal || _scrollBars == ScrollBars.Both;
				_sbVert = _scrollBars == ScrollBars.Vertical || _scrollBars == ScrollBars.Both;
				_clientSize = Size.Empty;	// force client size change when we assign the scroll size below
				ScrollSize = _scrollSize;	// refresh scroll information
				Invalidate();
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Point ScrollPosition
		{
			get { return _scrollPos; }
			set { SetScrollPosition(value); }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Size ScrollSize
		{
			get { return _scrollSize; }
			set { SetScrollSize(value); }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(true)]
		public virtual bool ScrollTrack
		{
			get { return _track; }
			set { _track = value; }
		}

		// Default value changed
		[Browsable(true), DefaultValue(BorderStyle.Fixed3D)]
		public virtual BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle == value)
					return;

				_borderStyle = value;
				// UpdateStyles re-reads CreateParams, so the WS_BORDER or WS_EX_CLIENTEDGE bit
				// changes on the live window.
				UpdateStyles();
			}
		}

		// Restore the cursor to the user-defined cursor whenever the user
		// lifts the mouse button, since Windows tends to restore it to the
		// child window that owns it (e.g. IBeam).
		public override Cursor Cursor
		{
			get { return base.Cursor; }
			set
			{
				_userCursor = value;
				// The value is stored even when it equals the current cursor, so CursorInternal
				// can restore it later.
				if (value != base.Cursor)
					base.Cursor = value;
			}
		}

		/// <summary>
		/// Called once per changed axis from SetScrollPosition, after _scrollPos holds the new
		/// offset and before any pixel copy.
		/// </summary>
		protected virtual void OnScroll(ScrollBars sb)
		{
			Invalidate();
		}

		[Browsable(false)]
		public virtual Rectangle ScrollableRectangle { get { return BuildScrollableRectangle(1, 1); } }
		/// <summary>
		/// dx and dy are the pending scroll deltas; this version ignores them. SetScrollPosition
		/// uses the result as both the scroll and clip rectangle, and ScrollableRectangle passes 1,
		/// 1 and uses the size as the page step.
		/// </summary>
		protected virtual Rectangle BuildScrollableRectangle(int dx, int dy)
		{
			return ClientRectangle;
		}

		/// <summary>
		/// Turns a WM_HSCROLL or WM_VSCROLL request into a bar position, then rebuilds
		/// ScrollPosition from the bars. Example: vertical bar at 30, SB_LINEDOWN with a small
		/// change of 10 gives 40, so ScrollPosition.Y becomes -40 if the range allows it.
		/// </summary>
		protected virtual void HandleScrollMessage(Message m)
		{
			int type = 0; // SB_HORZ
			int line = 0;
			int page = 0;
			int newPos;
			Point pos;

			switch (m.Msg)
			{
				case WM_HSCROLL:
					type = SB_HORZ;
					line = _smallChange.Width;
					page = ScrollableRectangle.Width;
					// In RTL mode the native horizontal position is mirrored, so line and page
					// steps are negated.
					if (IsRtlScroll)
					{
						line *= -1;
						page *= -1;
					}
					break;
				case WM_VSCROLL:
					type = SB_VERT;
					line = _smallChange.Height;
					page = ScrollableRectangle.Height;
					break;
				default:
					throw new Exception("Unexpected message in scroll routine");
			}
			// Starting point for the relative commands; SB_TOP, SB_BOTTOM and the thumb commands
			// replace it.
			newPos = GetScrollPos(type);

			// The low-order word of wparam is the scroll request (SB_LINEUP etc.)
			switch ((long)m.WParam.ToInt64() & 0xFFFF)
			{
				case SB_TOP: newPos = 0; break;
				// On the native path SetScrollInfo clamps the position into the range, so this
				// lands on the last position.
				case SB_BOTTOM: newPos = int.MaxValue; break;
				case SB_LINEDOWN: newPos += line; break;
				case SB_LINEUP: newPos -= line; break;
				case SB_PAGEDOWN: newPos += page; break;
				case SB_PAGEUP: newPos -= page; break;
				case SB_THUMBPOSITION: newPos = GetTrackPos(type); break;
				case SB_THUMBTRACK:
					newPos = GetTrackPos(type);
					// The track position is read first, but with tracking off nothing moves until
					// SB_THUMBPOSITION arrives.
					if (!_track)
						return;
					break;
			}

			// Codes not listed, such as SB_ENDSCROLL, leave newPos unchanged and return here.
			if (newPos == GetScrollPos(type))
				return;
			SetScrollPos(type, newPos);

			// Positions are read back from the bars, so clamped values are used, and an axis whose
			// bar is off keeps its current offset.
			pos = _scrollPos;
			if (_sbHorz)
				pos.X = -GetScrollPos(SB_HORZ);
			if (_sbVert)
				pos.Y = -GetScrollPos(SB_VERT);
			ScrollPosition = pos;
		}

		/// <summary>
		/// The requested size excludes the enabled bars: asking for 200 by 100 with both bars sets
		/// the size to 200 plus the vertical bar width by 100 plus the horizontal bar height.
		/// </summary>
		protected override void SetClientSizeCore(int x, int y)
		{
			if (_sbHorz)
				y += SystemInformation.HorizontalScrollBarHeight;
			if (_sbVert)
				x += SystemInformation.VerticalScrollBarWidth;
			base.SetClientSizeCore(x, y);
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// SetScrollPosition compares this pending area against the scrollable rectangle to
			// decide between copying pixels and repainting.
			_rcInvalid = e.InvalidRect;
			base.OnInvalidated(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Cleared on paint, because after painting no invalid area is pending.
			_rcInvalid = Rectangle.Empty;
			base.OnPaint(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// If in the process of setting the scroll scale we're
			// forced to change the client size, don't recalc the scroll size.
			if (_settingScrollSize)
				return;

			// Re-applies the content size so the page sizes and bar visibility follow the new
			// client size before SizeChanged is raised.
			ScrollSize = _scrollSize;
			base.OnSizeChanged(e);
		}

		// Process mousewheel for scrolling
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Delta is in wheel units, so 120 with 3 lines per notch gives 3 lines; a partial
			// notch gives a fraction of a line.
			double ticks = (double)e.Delta / SystemInformation.MouseWheelScrollDelta; // amt scrolled as # notches
			// Example: Delta 120, wheel delta 120 and 3 lines give 3, which at a small change of
			// 10 moves Y by 30 pixels toward the content start.
			ticks *= SystemInformation.MouseWheelScrollLines; // amt scrolled as # lines of text

			// when the shift key is down, scroll more
			if ((ModifierKeys & Keys.Shift) != 0)
				ticks *= 10;

			// posOld becomes the target offset, while posNew keeps the starting value for the
			// comparison below.
			Point posOld = ScrollPosition;
			bool fScrolledHorizontally = false;
			Point posNew = ScrollPosition;

			// the control key enables horizontal scrolling
			if ((ModifierKeys & Keys.Control) != 0)
			{
				posOld.X += (int)(ticks * _smallChange.Width);
				fScrolledHorizontally = true;
			}
			else
				posOld.Y += (int)(ticks * _smallChange.Height);

			// The setter clamps through the bars, so the comparison below detects a wheel turn
			// that could not move, such as one already at the top.
			ScrollPosition = posOld;

			// mark the event as handled when the control actually scrolled
			if ((!fScrolledHorizontally && posNew.Y != ScrollPosition.Y) || (fScrolledHorizontally && posNew.X != ScrollPosition.X))
			{
				if (e is HandledMouseEventArgs)
					((HandledMouseEventArgs)e).Handled = true;
			}

			base.OnMouseWheel(e);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Clipping children and siblings keeps this control's painting off overlapping
				// windows.
				cp.Style |= WS_CLIPSIBLINGS | WS_CLIPCHILDREN;
				// FixedSingle uses the native one-pixel border, Fixed3D the sunken client edge,
				// and None adds neither.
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

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool IsRtlScroll
		{
			// Needs both RightToLeft.Yes and a derived class that enables RTL scrolling.
			get { return RightToLeft.Yes == RightToLeft && IsRtlScrollingSupported; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual bool IsRtlScrollingSupported
		{
			get { return false; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool VerticalScrollBarIsVisible
		{
			get
			{
				if (_themeScrollBars.Use)
				{
					return _themeScrollBars.VerticalScrollBarIsVisible;
				}
				// Windows sets WS_VSCROLL while the native vertical bar is shown; the
				// IsHandleCreated check avoids creating a handle just to read it.
				return IsHandleCreated && (GetWindowLong(Handle, GWL_STYLE) & WS_VSCROLL) != 0;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool SettingScrollSize
		{
			get { return _settingScrollSize; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				if (_borderColor != value)
				{
					_borderColor = value;
					// The border lies in the non-client area, so the change needs a frame repaint
					// and not Invalidate.
					SendNcPaint();
				}
			}
		}
		protected Size SmallChange
		{
			get { return _smallChange; }
			set { _smallChange = value; }
		}
		protected bool UseScrollWindow
		{
			get { return _useScrollWindow; }
			set { _useScrollWindow = value; }
		}
		protected int GetScrollSize(int nBar)
		{
			// Always reads the native bar, even when themed bars are in use.
			return ScrollableControl.GetScrollRange(Handle, nBar);
		}
		protected int GetScrollPos(int nBar)
		{
			if (_themeScrollBars == null || !_themeScrollBars.Use)
			{
				// The native value passes through UpdateScrollPosition so callers see unmirrored
				// positions in RTL mode; an unknown bar on the themed path yields 0.
				return UpdateScrollPosition(nBar, ScrollableControl.GetScrollPos(Handle, nBar));
			}
			if (nBar == SB_VERT)
			{
				return _themeScrollBars.VerticalPosition;
			}
			else if (nBar == SB_HORZ)
			{
				return _themeScrollBars.HorizontalPosition;
			}
			return 0;
		}
		protected int GetTrackPos(int nBar)
		{
			if (_themeScrollBars == null || !_themeScrollBars.Use)
			{
				return UpdateScrollPosition(nBar, ScrollableControl.GetTrackPos(Handle, nBar));
			}
			if (nBar == SB_VERT)
			{
				return _themeScrollBars.VerticalTrackPosition;
			}
			else if (nBar == SB_HORZ)
			{
				return _themeScrollBars.HorizontalTrackPosition;
			}
			return 0;

		}
		protected int SetScrollPos(int nBar, int pos)
		{
			if (_themeScrollBars == null || !_themeScrollBars.Use)
			{
				// The themed branch below returns the previous position, while this one returns
				// SetScrollInfo's result.
				return ScrollableControl.SetScrollPos(Handle, nBar, UpdateScrollPosition(nBar, pos));
			}
			int r = 0;
			if (nBar == SB_VERT)
			{
				r = _themeScrollBars.VerticalPosition;
				_themeScrollBars.VerticalPosition = pos;
			}
			else if (nBar == SB_HORZ)
			{
				r = _themeScrollBars.HorizontalPosition;
				_themeScrollBars.HorizontalPosition = pos;
			}
			return r;
		}
		/// <summary>
		/// Mirrors horizontal positions in RTL mode: with a range of 300, position 50 becomes 250.
		/// Applying it twice returns the original, so the same helper serves both reads and writes.
		/// </summary>
		private int UpdateScrollPosition(int nBar, int pos)
		{
			if (nBar == SB_HORZ && IsRtlScroll)
			{
				pos = ScrollableControl.GetScrollRange(Handle, nBar) - pos;
			}
			return pos;
		}
		/// <summary>
		/// FixedSingle: themed bars paint themselves, or default processing draws the native bars,
		/// then the flat border goes on top. Other styles let default processing draw the frame,
		/// and the themed bars paint over it.
		/// </summary>
		private void NcPaint(ref Message m)
		{
			IntPtr hdc = IntPtr.Zero;
			// paint our own flat border if ctl has a flat border
			if (BorderStyle == BorderStyle.FixedSingle)
			{
				if (_themeScrollBars != null && _themeScrollBars.Use)
				{
					hdc = GetHdcFromMessage(ref m);
					_themeScrollBars.NcPaint(hdc);
				}
				else
				{
					if (_sbHorz || _sbVert)
					{
						base.WndProc(ref m);
					}
					hdc = GetHdcFromMessage(ref m);
				}
				DrawFlatNCBorder(hdc);
				ReleaseHdc(ref m, hdc);
			}
			else
			{
				// ask the control to paint the non client bits (drawing the scroll bars)
				// then paint the border area on top
				base.WndProc(ref m);
				hdc = GetHdcFromMessage(ref m);
				if (_themeScrollBars != null)
				{
					_themeScrollBars.NcPaint(hdc);
				}
				ReleaseHdc(ref m, hdc);
			}
			m.Result = new IntPtr(1);
		}
		private IntPtr GetHdcFromMessage(ref Message m)
		{
			IntPtr hRegion = m.WParam;
			// For WM_NCPAINT, wParam is the update region; DCX_WINDOW gives a DC covering the
			// whole window including the frame, and DCX_INTERSECTRGN clips it to that region.
			IntPtr hdc = GetDCEx(m.HWnd, hRegion, DCX_WINDOW | DCX_PARENTCLIP | DCX_INTERSECTRGN);
			// GetDCEx returns null when wParam is 1
			if (m.WParam == new IntPtr(1))
			{
				hdc = GetWindowDC(m.HWnd);
			}
			return hdc;
		}
		private void SendNcPaint()
		{
			// Without a handle there is no frame to repaint.
			if (IsHandleCreated)
			{
				// SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_NOACTIVATE | SWP_DRAWFRAME | SWP_NOOWNERZORDER
				Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, 0x0237u);
			}
		}
		/// <summary>
		/// Sets both bars, reads back the clamped values, and then either copies pixels or
		/// invalidates. Example: the bars are set to 50 and 20 for a value of (-50, -20).
		/// </summary>
		private void SetScrollPosition(Point value)
		{
			// Redraw is suspended, so the value is only stored; RedrawInternal applies it later.
			if (!_redraw)
			{
				_scrollPos = value;
				return;
			}

			SetScrollPos(SB_HORZ, -value.X);
			SetScrollPos(SB_VERT, -value.Y);

			int x = GetScrollPos(SB_HORZ);
			int y = GetScrollPos(SB_VERT);

			// Without a bar the clamp is done here: content width 500, client 300 and X = -400
			// give min(400, 200) = 200, so X becomes -200.
			if (!_sbHorz)
			{
				x = Math.Min(-value.X, _scrollSize.Width - ClientSize.Width);
				if (x < 0) x = 0;
			}
			if (!_sbVert)
			{
				y = Math.Min(-value.Y, _scrollSize.Height - ClientSize.Height);
				if (y < 0) y = 0;
			}

			Point newScrollPosition = new Point(-x, -y);
			if (newScrollPosition == _scrollPos)
				return;

			int dx = newScrollPosition.X - _scrollPos.X;
			int dy = newScrollPosition.Y - _scrollPos.Y;

			RECT rc = (RECT)Rectangle.Empty;
			// ScrollWindowEx moves the pixels as they are, which would drag a background image
			// along and does not follow the mirrored RTL positions.
			bool scrollWindow = _useScrollWindow && BackgroundImage == null && !IsRtlScroll;

			if (scrollWindow)
			{
				rc = BuildScrollableRectangle(dx, dy);

				if (rc.width <= 0)
					scrollWindow = false;
			}

			if (scrollWindow)
			{
				// If the pending invalid area or the shift spans the whole scrollable width or
				// height, no pixels can be reused: a 300-pixel-wide area with dx = -300 falls back
				// to Invalidate.
				if (_rcInvalid.Width >= rc.width ||
					Math.Abs(dx) >= rc.width ||
					_rcInvalid.Height >= rc.height ||
					Math.Abs(dy) >= rc.height)
					scrollWindow = false;
			}

			if (scrollWindow && Controls.Count > 0)
			{
				// finish pending child paints before scrolling to keep the display consistent
				Update();
			}

			// Set only around OnScroll, so SetScrollSize called from an override can tell it is
			// inside a scroll.
			_settingScrollPos = true;

			_scrollPos = newScrollPosition;

			if (dx != 0)
				OnScroll(ScrollBars.Horizontal);
			if (dy != 0)
				OnScroll(ScrollBars.Vertical);

			_settingScrollPos = false;

			if (scrollWindow)
			{
				if (IsRtlScroll) dx = -dx;
				// SW_INVALIDATE makes Windows invalidate the strip uncovered by the copy.
				ScrollWindow(Handle, ref rc, dx, dy);
			}
			else
				Invalidate();
			return;
		}
		/// <summary>
		/// Native path: redraw is suspended, the ranges are optionally zeroed, and range and page
		/// are pushed up to five times, because each pass can show or hide a bar and change
		/// ClientSize. It stops early once the client size holds still.
		/// </summary>
		private void SetScrollSize(Size value)
		{
			if (_themeScrollBars == null || !_themeScrollBars.Use)
			{
				if (!_redraw)
				{
					_scrollSize = value;
					return;
				}

				// Nothing changed, so no bar update is needed; assigning Size.Empty to _clientSize
				// defeats this check.
				if (value == _scrollSize && ClientSize == _clientSize)
					return;

				if (_settingScrollSize)
					return;

				_settingScrollSize = true;
				if (IsHandleCreated)
					SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

				// Zeroing the ranges hides both bars so the loop starts from a bare client area.
				// This is skipped only inside OnScroll while the mouse is captured with a button
				// held.
				if (!_settingScrollPos || !Capture || MouseButtons == MouseButtons.None)
				{
					UpdateScrollSize(SB_VERT, 0, 0);
					UpdateScrollSize(SB_HORZ, 0, 0);
				}

				Size prevSize = ClientSize;
				Size newSize = prevSize;

				for (int i = 0; i < 5; i++)
				{
					// The page is the client size plus one, so the usable range is content minus
					// client: nMax 500 with nPage 301 leaves 200 in GetScrollRange.
					UpdateScrollSize(SB_HORZ, value.Width, prevSize.Width + 1);
					UpdateScrollSize(SB_VERT, value.Height, prevSize.Height + 1);
					if (prevSize == ClientSize)
						break;

					prevSize = ClientSize;
				}

				if (IsHandleCreated)
				{
					// Redraw comes back on, and children are invalidated too, since their visible
					// area may have changed.
					SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
					Invalidate(true);
				}

				_scrollSize = value;
				_clientSize = ClientSize;
				if (_clientSize != newSize && RightToLeft == RightToLeft.Yes)
					Invalidate(false);

				// Re-applies the stored offset so it is clamped into the new range before the
				// guard is released.
				SetScrollPosition(_scrollPos);
				_settingScrollSize = false;
			}
			else
			{
				// Themed bars get the size directly, without the redraw suspension, guard or
				// fixed-point loop.
				_scrollSize = value;
				_themeScrollBars.SetScrollSize(_scrollSize);
			}
		}
		// Internal access to base cursor value. Sets to user-defined or
		// default cursor when value==null
		internal Cursor CursorInternal
		{
			get { return base.Cursor; }
			set
			{
				// Null restores the cursor last set through Cursor, not the default cursor.
				if (value == null)
					value = _userCursor;
				base.Cursor = value;
			}
		}
		private bool RedrawInternal
		{
			get { return _redraw; }
			set
			{
				if (_redraw == value)
					return;

				_redraw = value;
				if (_redraw)
				{
					// Emptying _clientSize forces SetScrollSize past its no-change check; the
					// stored offset is then pushed to the bars.
					_clientSize = Size.Empty;
					ScrollSize = _scrollSize;
					ScrollPosition = _scrollPos;

					Invalidate();
				}
			}
		}
		private int UpdateScrollSize(int nBar, int size, int pageSize)
		{
			// A disabled axis gets range 0, so the native bar hides, because SIF_DISABLENOSCROLL
			// is not in the mask.
			if (!_sbHorz && nBar == SB_HORZ)
				size = 0;
			if (!_sbVert && nBar == SB_VERT)
				size = 0;

			return UpdateScrollSize(Handle, nBar, size, pageSize);
		}

		// static helpers
		private static int GetTrackPos(IntPtr handle, int nBar)
		{
			// nTrackPos holds the live thumb position during a drag, while nPos still holds the
			// last committed one.
			SCROLLINFO si = new SCROLLINFO(SIF_POS | SIF_TRACKPOS);
			GetScrollInfo(handle, nBar, ref si);
			return si.nTrackPos;
		}
		private static int GetScrollPos(IntPtr handle, int nBar)
		{
			SCROLLINFO si = new SCROLLINFO(SIF_POS | SIF_TRACKPOS);
			GetScrollInfo(handle, nBar, ref si);
			return si.nPos;
		}
		private static int GetScrollRange(IntPtr handle, int nBar)
		{
			SCROLLINFO si = new SCROLLINFO(SIF_RANGE | SIF_PAGE);
			GetScrollInfo(handle, nBar, ref si);
			// Removes the page length, minus one, from the range: nMax 500 and nPage 301 give 500
			// - 0 - 300 = 200. A page of 0 or 1 removes nothing.
			int fix = ((int)si.nPage - 1) > 0 ? (int)si.nPage - 1 : 0;
			return si.nMax - si.nMin - fix;
		}
		private static int SetScrollPos(IntPtr handle, int nBar, int pos)
		{
			SCROLLINFO si = new SCROLLINFO(SIF_POS);
			si.nPos = pos;
			// Redraw flag 1 repaints the bar at once.
			return SetScrollInfo(handle, nBar, ref si, 1);
		}
		private static int UpdateScrollSize(IntPtr handle, int nBar, int size, int pageSize)
		{
			SCROLLINFO si = new SCROLLINFO(SIF_RANGE | SIF_PAGE);
			// nMin stays 0 from the constructor, so the range runs from 0 to size.
			si.nMax = size;
			si.nPage = (uint)pageSize;
			return SetScrollInfo(handle, nBar, ref si, 1);
		}
		private static int ScrollWindow(IntPtr handle, ref RECT rc, int dx, int dy)
		{
			// SW_SCROLLCHILDREN is not set, so child windows stay in place while the pixels under
			// them move.
			uint flags = SW_INVALIDATE;

			return ScrollWindowEx(handle, dx, dy, ref rc, ref rc, IntPtr.Zero, IntPtr.Zero, flags);
		}
	}
}

#pragma warning restore 1591
