/*
 * Draws HTML-formatted tooltip text in a borderless, top-most popup window and handles its shape,
 * placement, fading, animated images and link clicks. Setting a style-related property calls
 * UpdateTipStyle, which copies the flagged values into a Style. ApplyStyle then builds a new
 * HtmlElement from that Style and runs UpdateTipContent, which lays out the text, sizes the window
 * and rebuilds the balloon or rounded outline and clipping region. Changing Text also runs
 * UpdateTipContent. Setting Visible to true first places the window with UpdateTipLocation, then
 * shows it at once or steps Opacity up on a timer; hiding steps Opacity down before the base
 * window is hidden.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework.Html;
using System.Drawing.Drawing2D;
using C1.Framework;
using System.Runtime.CompilerServices;
using HtmlElement = C1.Framework.Html.HtmlElement;

namespace C1.Win.SuperTooltip 
{
	internal class ToolTipWindow : Control 
	{
		/// <summary>
		/// Bit flags naming which style values UpdateTipStyle must copy; All is -1, so every flag
		/// test against it succeeds.
		/// </summary>
		[Flags]
		private enum StyledProp
		{
			None = 0,
			BackColor = 0x01,
			ForeColor = 0x02,
			Font = 0x04,
			BackgroundImage = 0x08,
			BackgroundImageLayout = 0x10,
			RightToLeft = 0x20,
			UseMnemonic = 0x40,
			Padding = 0x80,
			BackgroundGradient = 0x100,
			Border = 0x200,
			All = -1
		}

		C1SuperTooltipBase _owner;
		/// <summary>
		/// Replaced by a new element on every ApplyStyle call.
		/// </summary>
		HtmlElement _htmlElement;
		Image _bkImage;
		BackgroundImageLayout _bkImageLayout;
		BackgroundGradient _bkGradient;
		/// <summary>
		/// Starts as the system info-text pen; BorderColor replaces it with a new pen in the chosen
		/// color.
		/// </summary>
		Pen _borderPen = SystemPens.InfoText;
		int _maxWidth;
		bool _shadow = true;
		bool _border = true;
		/// <summary>
		/// While it holds the auto-location marker, UpdateTipLocation places the tip relative to
		/// the mouse cursor.
		/// </summary>
		Point _tipLocation = C1SuperTooltipBase.POINT_AUTOLOCATION;
		Timer _animationTimer;
		int _animationFrameIndex;
		bool _isBalloon;
		/// <summary>
		/// _stemBelow and _stemLeft choose the corner of a balloon where the stem is drawn;
		/// UpdateTipLocation sets them from where the anchor point lies.
		/// </summary>
		bool _stemBelow = true;
		bool _stemLeft = true;
		/// <summary>
		/// Outline of the balloon or rounded shape, used both for the window Region and for the
		/// border stroke in OnPaint; null for a plain rectangle.
		/// </summary>
		GraphicsPath _path;
		/// <summary>
		/// _opacity is the current alpha level, while _defaultOpacity is the level a fade-in stops
		/// at.
		/// </summary>
		double _opacity = 1.0;
		double _defaultOpacity = 1.0;
		bool _useFading = true;
		bool _stripAmpersands;
		bool _roundedCorners;
		const int _cornerRadius = 3;
		const int _balloonRadius = 8;
		const int _stemSize = 16;
		const int _minBalloonWidth = 48;
		/// <summary>
		/// With a step of 0.1 every 15 ms, a full fade between 0 and 1 takes about ten ticks.
		/// </summary>
		const double _opacityIncrement = 0.1;
		const int _opacityInterval = 15;
		Timer _opacityTimer;
		bool _hitTestVisible;

		/// <summary>
		/// Passed together to SetWindowPos in Visible, so the call keeps the window's position and
		/// size and does not activate it.
		/// </summary>
		int SWP_NOSIZE = 0x0001;
		int SWP_NOMOVE = 0x0002;
		int SWP_NOACTIVATE = 0x0010;
		int SWP_NOOWNERZORDER = 0x0200;

		const int WS_BORDER = 0x00800000; 
		const int WS_DISABLED = 0x08000000;
		const int WS_EX_NOPARENTNOTIFY = 0x00000004;
		const int WS_EX_TOPMOST = 0x00000008; 
		const int WS_EX_TOOLWINDOW = 0x00000080; 
		const int WS_EX_LAYERED = 0x00080000;
		const int WS_EX_TRANSPARENT = 0x00000020;
		const int CS_DROPSHADOW = 0x00020000;
		const int WM_NCHITTEST = 0x0084;
		const int WM_CREATE = 0x0001;
		const int LWA_ALPHA = 0x00000002;
		const int LWA_COLORKEY = 0x00000001;
		const int HTTRANSPARENT = -1;
		const int GWL_EXSTYLE = -20;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, int crKey, byte bAlpha, int dwFlags);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
		const uint WS_POPUP = 0x80000000;

		public ToolTipWindow(C1SuperTooltipBase owner)
		{
			_owner = owner;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle((ControlStyles)CS_DROPSHADOW, true);
			// With Opaque set, no separate background pass is painted; OnPaint renders the whole
			// client rectangle through the HTML element.
			this.SetStyle(ControlStyles.Opaque, true);

			// initialize some properties
			Font = new Font("Tahoma", 8);
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			// Sets the base property directly, so the new Visible, which positions and fades the
			// window, does not run during construction.
			base.Visible = false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Both timers are stopped and released so no Tick runs against a disposed window; each
			// is nulled, so a second Dispose skips it.
			if (_opacityTimer != null)
			{
				_opacityTimer.Stop();
				_opacityTimer.Dispose();
				_opacityTimer = null;
			}
			if (_animationTimer != null)
			{
				_animationTimer.Stop();
				_animationTimer.Dispose();
				_animationTimer = null;
			}
		}

		public bool Shadow
		{
			get { return _shadow; }
			set
			{
				if (_shadow != value)
				{
					_shadow = value;
					// The drop shadow is a class style read in CreateParams, so it only takes
					// effect once the handle is created again.
					RecreateHandle();
					UpdateTipStyle(StyledProp.None);
				}
			}
		}

		public bool Border
		{
			get { return _border; }
			set
			{
				if (_border != value)
				{
					_border = value;
					UpdateTipStyle(StyledProp.Border);
				}
			}
		}

		public Color BorderColor
		{
			get { return _borderPen.Color; }
			set
			{
				// Comparing colors avoids allocating a new pen when the color is unchanged.
				if (_borderPen == null || _borderPen.Color != value)
				{
					_borderPen = new Pen(value);
					UpdateTipStyle(StyledProp.Border);
				}
			}
		}

		public Image BackgroundImage
		{
			get { return _bkImage; }
			set
			{
				// Compared by reference, so assigning the same Image object again does not restyle
				// the tip.
				if ((object)value != (object)_bkImage)
				{
					_bkImage = value;
					UpdateTipStyle(StyledProp.BackgroundImage | StyledProp.BackgroundImageLayout);
					OnBackgroundImageChanged(EventArgs.Empty);
				}
			}
		}

		public BackgroundImageLayout BackgroundImageLayout
		{
			get { return this._bkImageLayout; }
			set
			{
				if (value != this._bkImageLayout)
				{
					this._bkImageLayout = value;
					UpdateTipStyle(StyledProp.BackgroundImageLayout);
				}
			}
		}

		public BackgroundGradient BackgroundGradient
		{
			get { return _bkGradient; }
			set
			{
				if (value != _bkGradient)
				{
					_bkGradient = value;
					UpdateTipStyle(StyledProp.BackColor | StyledProp.BackgroundGradient);
				}
			}
		}

		public bool IsBalloon
		{
			get { return _isBalloon; }
			set
			{
				if (value != _isBalloon)
				{
					_isBalloon = value;
					// Balloons get padding for the stem and never use the style border, so both
					// settings must be refreshed.
					UpdateTipStyle(StyledProp.Padding);
					UpdateTipStyle(StyledProp.Border);
				}
			}
		}

		public bool RoundedCorners
		{
			get { return _roundedCorners; }
			set
			{
				if (value != _roundedCorners)
				{
					_roundedCorners = value;
					UpdateTipStyle(StyledProp.Padding);
					if (_roundedCorners)
						UpdateTipStyle(StyledProp.Border);
				}
			}
		}

		public bool StripAmpersands
		{
			get { return _stripAmpersands; }
			set
			{
				if (value != _stripAmpersands)
				{
					_stripAmpersands = value;
					// Passing None still builds a new element and reruns UpdateTipContent through
					// ApplyStyle, which is where ampersands are stripped.
					UpdateTipStyle(StyledProp.None);
				}
			}
		}

		public Point TipLocation
		{
			get { return _tipLocation; }
			set { _tipLocation = value; }
		}

		public bool UseFading
		{
			get { return _useFading; }
			set { _useFading = value; }
		}

		public double DefaultOpacity
		{
			get { return _defaultOpacity; }
			set
			{
				// Clamped to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0.
				value = Math.Max(0, Math.Min(value, 1));
				if (value != _opacity)
				{
					this._defaultOpacity = value;
					this.Opacity = value;
				}
			}
		}

		public double Opacity
		{
			get { return _opacity; }
			set
			{
				value = Math.Max(0, Math.Min(value, 1));
				if (value != _opacity)
				{
					this._opacity = value;
					// Converts the 0 to 1 level to a byte alpha; 0.5 gives 127 because the cast
					// truncates 127.5.
					byte alpha = (byte)(this._opacity * 255d);
					// SetLayeredWindowAttributes only works on Win2K or later
					if (OsIs2000OrBetter())
					{
						int oldStyle = GetWindowLong(Handle, GWL_EXSTYLE);
						int newStyle = (alpha == 1) ? (oldStyle & ~WS_EX_LAYERED) : (oldStyle | WS_EX_LAYERED);
						if (newStyle != oldStyle)
							SetWindowLong(Handle, GWL_EXSTYLE, newStyle);
						// LWA_ALPHA applies one alpha value to the whole window; the color key
						// argument has no effect with this flag.
						SetLayeredWindowAttributes(Handle, 0, alpha, LWA_ALPHA);
					}
				}
			}
		}

		public int MaxWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}

		public bool HitTestVisible
		{
			get { return _hitTestVisible; }
			set { _hitTestVisible = value; }
		}

		protected override CreateParams CreateParams 
		{
			get	
			{
				CreateParams cp = base.CreateParams;
				// In design mode the base parameters are returned unchanged.
				if (!DesignMode)
				{
					// A top-level popup that stays above other windows and, as a tool window, is
					// kept off the taskbar.
					cp.Style = unchecked((int)WS_POPUP);
					cp.ExStyle = WS_EX_TOPMOST | WS_EX_TOOLWINDOW;
					// The drop-shadow class style is available from Windows XP on, hence the
					// version check.
					if (_shadow && OsIsXpOrBetter())
						cp.ClassStyle |= CS_DROPSHADOW;
				}
				return cp;
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_CREATE:
					// Returning zero lets window creation continue; this message is not passed on
					// to the base handler.
					m.Result = IntPtr.Zero; 
					break;
				case WM_NCHITTEST:
					// Answering HTTRANSPARENT passes mouse input to the window beneath, so a tip
					// that is not hit-test visible never receives clicks or cursor moves.
					if (!HitTestVisible)
					{
						m.Result = (IntPtr)HTTRANSPARENT;
						return;
					}
					base.WndProc(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			UpdateTipContent();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The outline path is stroked after the content, so it sits on top; a plain
			// rectangular tip has no path and shows only the style border.
			_htmlElement.Render(e.Graphics, ClientRectangle);
			if (Border)
			{
				if (_path != null && _borderPen != null)
					e.Graphics.DrawPath(_borderPen, _path);
			}
		}

		/// <summary>
		/// Color and font changes are not passed to the base handlers; each one only restyles the
		/// tip with the matching flag.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			UpdateTipStyle(StyledProp.BackColor);
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			UpdateTipStyle(StyledProp.ForeColor);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			UpdateTipStyle(StyledProp.Font);
		}

		/// <summary>
		/// Hides the base Visible, so showing and hiding go through positioning and fading.
		/// </summary>
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (value)
					UpdateTipLocation();

				// Also proceeds while a fade is still running, so showing during a fade-out, or
				// hiding during a fade-in, reverses the direction instead of being ignored.
				if (value != Visible || (_opacityTimer != null && _opacityTimer.Enabled))
				{
					if (_opacityTimer != null)
						_opacityTimer.Enabled = false;

					bool animate = _useFading && OsIs2000OrBetter();

					if (value)
					{
						// show the window, but don't activate it
						SetWindowPos(Handle, 0, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE | SWP_NOOWNERZORDER);
						if (animate)
						{
							// Starts fully transparent before becoming visible, so the first frame
							// does not appear at full opacity.
							Opacity = 0;
							base.Visible = true;
							if (_opacityTimer == null)
								CreateTimer();
							// The Tag carries the signed step; the Tick handler reads it back to
							// learn whether it is fading in or out.
							_opacityTimer.Tag = _opacityIncrement;
							_opacityTimer.Enabled = true;
						}
						else
						{
							Opacity = DefaultOpacity;
							base.Visible = true;
						}
					}
					else
					{
						if (animate)
						{
							if (_opacityTimer == null)
								CreateTimer();
							_opacityTimer.Tag = -_opacityIncrement;
							_opacityTimer.Enabled = true;
						}
						else
						{
							// no animation
							Opacity = DefaultOpacity;
							base.Visible = false;
						}
					}
				}
			}
		}


		private void CreateTimer()
		{
			_opacityTimer = new Timer();
			_opacityTimer.Enabled = false;
			_opacityTimer.Interval = _opacityInterval;
			_opacityTimer.Tick += new EventHandler(_timer_Tick);
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// Fading in stops once Opacity reaches DefaultOpacity and may pass it by up to one
			// step, because the sums are floating point. Fading out relies on the clamp in
			// Opacity, which pins negative results to exactly 0, so the equality test succeeds and
			// the base window is hidden.
			double direction = (double)this._opacityTimer.Tag;
			this.Opacity += direction;
			if (direction > 0 && Opacity >= DefaultOpacity)
				_opacityTimer.Enabled = false;
			if (direction < 0 && Opacity == 0)
			{
				_opacityTimer.Enabled = false;
				base.Visible = false;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (Enabled)
			{
				// Walks back from the clicked element through its earlier siblings to the nearest
				// hyperlink marker. If that marker opens a link, the click is reported to the
				// owner with its address and target; if it closes a link, the click lay outside
				// any link.
				Element ele = _htmlElement.HitTest(new Point(e.X, e.Y));
				if (ele != null && ele.Parent != null)
				{
					ElementList siblings = ele.Parent.Children;
					for (int i = siblings.IndexOf(ele); i >= 0; i--)
					{
						HyperlinkElement start = siblings[i] as HyperlinkElement;
						if (start == null)
							continue;
						if (!start.Start)
							break;
						
						C1SuperLabelLinkClickedEventArgs args = new C1SuperLabelLinkClickedEventArgs(e.Button, start.HRef, start.Target);
						_owner.OnLinkClicked(args);
						break;
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor newCursor = null;
			// Uses the cursor of the nearest element, walking up through the parents, that
			// declares one; if none is found, the cursor is cleared.
			if (Enabled && HitTestVisible)
			{
				for (Element ele = _htmlElement.HitTest(new Point(e.X, e.Y)); ele != null; ele = ele.Parent)
				{
					Cursor cursor = ele.RenderStyle.Cursor;
					if (cursor != null)
					{
						newCursor = cursor;
						break;
					}
				}
				Cursor = newCursor;
			}
		}

		#region Implementation

		private void UpdateTipContent()
		{
			if (!IsDisposed)
			{
				using (Graphics g = CreateGraphics())
				{
					HtmlElement root = _htmlElement;
					// Resets the size to -1 before layout, so the previous size is not carried
					// into the new layout.
					root.Width = root.Height = -1;
					// The image dictionary is rebuilt on every update, so images added to the
					// owner's collection are picked up the next time the content changes.
					root.ImageDictionary = _owner.Images.BuildDictionary();
					// With StripAmpersands on, encoded ampersand entities are removed from the
					// HTML before it is parsed.
					root.Html = StripAmpersands ? Text.Replace("&amp;", string.Empty).Replace("&#38;", string.Empty) : Text;

					if (_htmlElement.HasAnimatedImages)
					{
						if (_animationTimer == null)
						{
							_animationTimer = new Timer();
							// Frames advance every 80 ms; the timer is created once and kept for
							// as long as the content has animated images.
							_animationTimer.Interval = 80;
							_animationTimer.Tick += new EventHandler(_animationTimer_Tick);
							_animationTimer.Start();
						}
					}
					else if (_animationTimer != null)
					{
						_animationTimer.Dispose();
						_animationTimer.Stop();
						_animationTimer = null;
					}

					root.Layout(g);

					// apply a max width
					if (_maxWidth > 0 && root.Width > _maxWidth)
					{
						// For example, content measured at 400 px with MaxWidth 250 is laid out
						// again at 250 px, and its height may grow as a result.
						root.Width = _maxWidth;
						root.Layout(g);
					}

					// balloon tips have a default min width
					if (_isBalloon && root.Width < _minBalloonWidth)
						root.Width = _minBalloonWidth;

					// The window is sized to the laid-out content before the outline path is built
					// from ClientSize.
					ClientSize = root.Size;

					if (_path != null)
					{
						_path.Dispose();
						_path = null;
					}

					if (_isBalloon)
					{
						_path = CreateBalloonPath();
						using (GraphicsPath widePath = (GraphicsPath)_path.Clone())
						{
							// The outline is widened by a one-pixel pen and merged with the
							// original path, so the Region also covers the border stroke and not
							// only the interior.
							widePath.Widen(Pens.Black);
							widePath.AddPath(_path, false);
							Region = new Region(widePath);
						}
					}
					else if (_roundedCorners)
					{
						_path = CreateRoundedPath();
						using (GraphicsPath widePath = (GraphicsPath)_path.Clone())
						{
							widePath.Widen(Pens.Black);
							widePath.AddPath(_path, false);
							Region = new Region(widePath);
						}
					}
					else
					{
						// Plain tips have no clipping region.
						Region = null;
					}

				}

				Invalidate();
			}
		}

		private void _animationTimer_Tick(object sender, EventArgs e)
		{
			// Each tick advances the frame counter and repaints the tip.
			_htmlElement.AnimateImages(_animationFrameIndex++);
			Invalidate();
		}

		internal void UpdateTipStyle() { UpdateTipStyle(StyledProp.None); }	// for compat

		private void UpdateTipStyle(StyledProp styledProp)
		{
			// CanFocus is true only for a visible, enabled control; such a tip is hidden while it
			// is restyled and shown again at the end, which also reruns placement.
			bool activeTip = CanFocus;
			// always hide before updating
			if (activeTip)
				Hide();

			bool createdNew;
			Style style = GetOrCreateStyle(out createdNew);
			// A fresh Style has none of the values set, so every property is copied, whatever
			// flags were requested.
			if (createdNew)
				styledProp = StyledProp.All;

			if ((styledProp & StyledProp.BackColor) != 0)
				style.BackColor = BackColor;
			if ((styledProp & StyledProp.ForeColor) != 0)
				style.ForeColor = ForeColor;

			// A background image takes precedence; the gradient branch runs only when no image is
			// set.
			if (BackgroundImage != null)
			{
				if ((styledProp & StyledProp.BackgroundImage) != 0)
					style.BackImage = BackgroundImage;
				// Alignment is reset to top-left on each call while an image is set; the Center
				// and Zoom layouts override it below.
				style.BackImageAlignment = ImageAlignment.LeftTop;

				if ((styledProp & StyledProp.BackgroundImageLayout) != 0)
				{
					switch (BackgroundImageLayout)
					{
						case BackgroundImageLayout.None:
							style.BackImageScaling = ImageScaling.Clip;
							break;
						case BackgroundImageLayout.Tile:
							style.BackImageScaling = ImageScaling.Tile;
							break;
						case BackgroundImageLayout.Center:
							style.BackImageAlignment = ImageAlignment.CenterCenter;
							style.BackImageScaling = ImageScaling.Clip;
							break;
						case BackgroundImageLayout.Stretch:
							style.BackImageScaling = ImageScaling.Stretch;
							break;
						case BackgroundImageLayout.Zoom:
							style.BackImageAlignment = ImageAlignment.CenterCenter;
							style.BackImageScaling = ImageScaling.Scale;
							break;
						case BackgroundImageLayout.TileStretch:
							style.BackImageScaling = ImageScaling.TileStretch;
							break;
					}
				}
			}
			else if ((styledProp & StyledProp.BackgroundGradient) != 0)
			{
				// note that we override back image settings here...
				Image image = C1SuperTooltipBase.GetGradientImage(BackgroundGradient);
				if (image != null)
				{
					style.BackImage = image;
					style.BackImageAlignment = ImageAlignment.LeftTop;
					style.BackImageScaling = ImageScaling.TileStretch;
				}
				else
					style.BackImage = null;
			}
			if ((styledProp & StyledProp.Font) != 0)
				style.Font = Font;

			if ((styledProp & StyledProp.Padding) != 0)
				style.Padding = GetPadding();

			if ((styledProp & StyledProp.Border) != 0)
			{
				if (_border && !_isBalloon)
				{
					style.Border = new Thickness(1);
					style.BorderBrush = new SolidBrush(BorderColor);
				}
				else
				{
					style.Border = new Thickness();
					style.BorderBrush = null;
				}
			}

			// Builds a new element and lays out the content again, so every style change costs a
			// full layout.
			ApplyStyle(style);

			if (activeTip)
				Visible = true;
		}

		/// <summary>
		/// Same as the overload below, except it does not report whether the style is new.
		/// </summary>
		internal Style GetOrCreateStyle()
		{
			Style style;
			if (_htmlElement == null || _htmlElement.Style == null)
			{
				style = new Style();
			}
			else
			{
				style = _htmlElement.Style;
				style.EnforceRtl = false;	// turn this off since we explicitly set it ourselves
			}
			return style;
		}

		private Style GetOrCreateStyle(out bool createdNew)
		{
			Style style;
			if (_htmlElement == null || _htmlElement.Style == null)
			{
				style = new Style();
				createdNew = true;
			}
			else
			{
				style = _htmlElement.Style;
				style.EnforceRtl = false;	// turn this off since we explicitly set it ourselves
				createdNew = false;
			}
			return style;
		}

		internal void ApplyStyle(Style style)
		{
			// The owner's current right-to-left setting is passed to each new element.
			_htmlElement = new HtmlElement(style, _owner.Rtl);
			UpdateTipContent();
		}

		private Thickness GetPadding()
		{
			if (!_isBalloon)
			{
				return RoundedCorners ? new Thickness(3) : new Thickness(3);
			}

			// Balloon padding is the corner radius on every side, plus the stem size on the stem's
			// side; with the stem below, this gives 8 px on top, left and right and 24 px at the
			// bottom.
			Thickness padding = new Thickness(_balloonRadius);
			if (_stemBelow)
				padding.Bottom += _stemSize;
			else
				padding.Top += _stemSize;
			return padding;
		}

		/// <summary>
		/// Traces the rounded body clockwise from the top-left corner and adds the three stem
		/// points on the top or bottom edge. The bounds shrink by one pixel so the stroke stays
		/// inside the client area, and by the stem height so the stem fits within ClientSize.
		/// </summary>
		private GraphicsPath CreateBalloonPath()
		{
			// rounded rectangle
			Rectangle bounds = new Rectangle(Point.Empty, ClientSize);
			bounds.Width -= 1;
			bounds.Height -= 1;
			bounds.Height -= _stemSize;
			if (!_stemBelow)
				bounds.Y += _stemSize;
			// Each corner arc is drawn inside a square twice the radius, 16 px for a balloon.
			int arc = (_balloonRadius << 1);
			Rectangle arcRect = new Rectangle(bounds.X, bounds.Y, arc, arc);
			Point[] stem = new Point[3];

			GraphicsPath path = new GraphicsPath();
			path.StartFigure();
			path.AddArc(arcRect, 180, 90);

			if (!_stemBelow)
			{
				if (_stemLeft)
				{
					// A top-left stem runs from 16 to 32 px along the top edge, and its tip sits
					// 16 px above that edge at x = 16.
					stem[0] = new Point(bounds.X + _stemSize, bounds.Y);
					stem[1] = new Point(bounds.X + _stemSize, bounds.Y - _stemSize);
					stem[2] = new Point(bounds.X + _stemSize * 2, bounds.Y);
					path.AddLines(stem);
				}
				else
				{
					stem[0] = new Point(bounds.Right - _stemSize * 2, bounds.Y);
					stem[1] = new Point(bounds.Right - _stemSize, bounds.Y - _stemSize);
					stem[2] = new Point(bounds.Right - _stemSize, bounds.Y);
					path.AddLines(stem);
				}
			}

			arcRect.X = bounds.Right - arc;
			path.AddArc(arcRect, 270, 90);
			arcRect.Y = bounds.Bottom - arc;
			path.AddArc(arcRect, 0, 90);

			if (_stemBelow)
			{
				if (_stemLeft)
				{
					stem[0] = new Point(bounds.X + _stemSize * 2, bounds.Bottom);
					stem[1] = new Point(bounds.X + _stemSize, bounds.Bottom + _stemSize);
					stem[2] = new Point(bounds.X + _stemSize, bounds.Bottom);
					path.AddLines(stem);
				}
				else
				{
					stem[0] = new Point(bounds.Right - _stemSize, bounds.Bottom);
					stem[1] = new Point(bounds.Right - _stemSize, bounds.Bottom + _stemSize);
					stem[2] = new Point(bounds.Right - _stemSize * 2, bounds.Bottom);
					path.AddLines(stem);
				}
			}

			arcRect.X = bounds.X;
			path.AddArc(arcRect, 90, 90);
			path.CloseFigure();

			return path;
		}

		private GraphicsPath CreateRoundedPath()
		{
			// Uses the same clockwise corner arcs as the balloon, with a 3 px radius (6 px
			// squares) and no stem.
			Rectangle bounds = new Rectangle(Point.Empty, ClientSize);
			bounds.Width -= 1;
			bounds.Height -= 1;
			int arc = (_cornerRadius << 1);
			Rectangle arcRect = new Rectangle(bounds.X, bounds.Y, arc, arc); 

			GraphicsPath path = new GraphicsPath();
			path.StartFigure();
			path.AddArc(arcRect, 180, 90);
			
			arcRect.X = bounds.Right - arc;
			path.AddArc(arcRect, 270, 90);
			
			arcRect.Y = bounds.Bottom - arc;
			path.AddArc(arcRect, 0, 90);
			
			arcRect.X = bounds.X;
			path.AddArc(arcRect, 90, 90);
			
			path.CloseFigure();
			return path;
		}

		private void UpdateTipLocation()
		{
			bool autoLocated = false;
			Point loc = _tipLocation;
			if (loc == C1SuperTooltipBase.POINT_AUTOLOCATION)
			{
				loc = Control.MousePosition;
				autoLocated = true;
			}

			Rectangle bounds = Screen.FromPoint(loc).Bounds;
			if (_isBalloon)
			{
				// The balloon is placed above the anchor, with its stem below, whenever the
				// anchor's Y exceeds the tip height; otherwise it hangs below with the stem on
				// top.
				bool below = (loc.Y > Height);
				// Below the anchor, the stem is on the left when the tip fits to the right of the
				// anchor on screen or is wider than the screen; above it, the stem is on the left
				// when the anchor's X is less than the tip width.
				bool left = (below)
					? (loc.X < (bounds.Right - Width)) || (Width >= bounds.Width)
					: (loc.X < Width);
				// The shape is rebuilt only when the stem moves, since the padding and the outline
				// depend on it.
				if (below != _stemBelow || left != _stemLeft)
				{
					_stemBelow = below;
					_stemLeft = left;
					UpdateTipStyle(StyledProp.Padding | StyledProp.Border);
					UpdateTipContent();
				}

				loc.Y = loc.Y - (below ? Height : 0);
				// With the stem on the left, the window starts 16 px left of the anchor, so the
				// stem tip at x = 16 lands on the anchor; on the right, it starts Width - 16 px to
				// the left. The result is then clamped to the screen edges.
				loc.X = loc.X - (left ? _stemSize : (Width - _stemSize));
				if (loc.X + Width > bounds.Right)
					loc.X = bounds.Right - Width;
				if (loc.X < bounds.X)
					loc.X = bounds.X;
			}
			else
			{
				if (autoLocated)
				{
					// Auto-located tips appear 20 px below the cursor; if that runs past the
					// screen bottom, they move up so their bottom edge sits at the cursor, never
					// above 0.
					loc.Offset(0, 20);
					if (loc.Y + Height > bounds.Bottom)
						loc.Y = Math.Max(0, (loc.Y - 20) - Height);
				}
				else if (loc.Y + Height > bounds.Bottom)
				{
					// Explicit locations are moved up only as far as needed to fit above the
					// screen bottom.
					loc.Y = Math.Max(0, bounds.Bottom - Height);
				}

				if (loc.X + Width > bounds.Right)
					loc.X = Math.Max(0, bounds.Right - Width);
			}

			Location = loc;
		}

		/// <summary>
		/// Windows XP is NT 5.1; any NT major version above 5 also qualifies.
		/// </summary>
		private bool OsIsXpOrBetter()
		{
			OperatingSystem os = Environment.OSVersion;
			return (os.Platform == PlatformID.Win32NT && (os.Version.Major > 5 || (os.Version.Major == 5 && os.Version.Minor >= 1)));
		}

		/// <summary>
		/// NT 5.0 and later, the versions on which layered windows are available.
		/// </summary>
		private bool OsIs2000OrBetter()
		{
			OperatingSystem os = Environment.OSVersion;
			return (os.Platform == PlatformID.Win32NT && os.Version.Major >= 5);
		}

		#endregion
	}
}
