using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Shared.Themes;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// The themed scroll bars of a <see cref="C1.Framework.ScrollableControl"/>. Without a theme the control
	/// keeps its system scroll bars; once a theme that styles scroll bars is applied, two
	/// <see cref="ScrollBarElement"/>s in the theme's styles hold the scroll state and are painted in the
	/// non-client area of the control.
	/// </summary>
	public class ThemeScrollBars
	{
		private readonly Control _control;
		private readonly bool _rtlScrollingSupported;
		private ScrollBarElementStyles _styles;
		private ScrollBarElement _vBar;
		private ScrollBarElement _hBar;
		private Size _scrollSize;
		private bool _forceVertical;
		private bool _forceHorizontal;

		/// <summary>
		/// Initializes the scroll bars of a control.
		/// </summary>
		public ThemeScrollBars(Control control, bool rtlScrollingSupported)
		{
			_control = control;
			_rtlScrollingSupported = rtlScrollingSupported;
			ScrollBars = ScrollBars.Both;
		}

		/// <summary>Gets or sets which scroll bars the control shows.</summary>
		public ScrollBars ScrollBars { get; set; }

		/// <summary>Gets whether the themed bars are in use (a theme styles them).</summary>
		public bool Use
		{
			get { return _styles != null; }
		}

		/// <summary>Gets whether the vertical bar is shown.</summary>
		public bool VerticalScrollBarIsVisible
		{
			get { return Use && (ScrollBars & ScrollBars.Vertical) != 0 && (_forceVertical || _scrollSize.Height > _control.ClientSize.Height); }
		}

		/// <summary>Gets whether the horizontal bar is shown.</summary>
		public bool HorizontalScrollBarIsVisible
		{
			get { return Use && (ScrollBars & ScrollBars.Horizontal) != 0 && (_forceHorizontal || _scrollSize.Width > _control.ClientSize.Width); }
		}

		/// <summary>Gets or sets the position of the vertical bar.</summary>
		public int VerticalPosition
		{
			get { return _vBar != null ? _vBar.Value : 0; }
			set { if (_vBar != null) _vBar.Value = Math.Max(_vBar.Minimum, Math.Min(_vBar.Maximum, value)); }
		}

		/// <summary>Gets or sets the position of the horizontal bar.</summary>
		public int HorizontalPosition
		{
			get { return _hBar != null ? _hBar.Value : 0; }
			set { if (_hBar != null) _hBar.Value = Math.Max(_hBar.Minimum, Math.Min(_hBar.Maximum, value)); }
		}

		/// <summary>Gets the position of the vertical thumb while it is dragged (the bar's value).</summary>
		public int VerticalTrackPosition
		{
			get { return VerticalPosition; }
		}

		/// <summary>Gets the position of the horizontal thumb while it is dragged (the bar's value).</summary>
		public int HorizontalTrackPosition
		{
			get { return HorizontalPosition; }
		}

		/// <summary>
		/// Styles the bars from a theme; a theme without scroll bar styles leaves the system bars in use.
		/// </summary>
		/// <param name="theme">The theme.</param>
		/// <param name="path">The path of the scroll bar styles in the theme.</param>
		/// <param name="forceVertical">Whether the vertical bar is shown when nothing is to scroll.</param>
		/// <param name="forceHorizontal">Whether the horizontal bar is shown when nothing is to scroll.</param>
		public void ApplyScrollBarsStyle(object theme, string path, bool forceVertical, bool forceHorizontal)
		{
			if (theme == null || new C1ThemeProxy(theme).IsTreeEmpty(path))
			{
				ResetScrollBarsStyle();
				return;
			}
			_styles = new ScrollBarElementStyles();
			_styles.StoreScrollBarElementStyles(theme, path);
			_vBar = new ScrollBarElement(false);
			_hBar = new ScrollBarElement(true);
			_styles.ApplyScrollBarElementStyles(_vBar);
			_styles.ApplyScrollBarElementStyles(_hBar);
			_forceVertical = forceVertical;
			_forceHorizontal = forceHorizontal;
			SetScrollSize(_scrollSize);
		}

		/// <summary>
		/// Drops the theme's styles; the control goes back to its system scroll bars.
		/// </summary>
		public void ResetScrollBarsStyle()
		{
			_styles = null;
			_vBar = null;
			_hBar = null;
			_control.Invalidate();
		}

		/// <summary>
		/// Sets the size of the scrolled content; the ranges of the bars follow it and the client size.
		/// </summary>
		public void SetScrollSize(Size size)
		{
			_scrollSize = size;
			if (!Use)
				return;
			Size client = _control.ClientSize;
			_vBar.LargeChange = Math.Max(1, client.Height);
			_vBar.Maximum = Math.Max(0, size.Height - client.Height);
			_hBar.LargeChange = Math.Max(1, client.Width);
			_hBar.Maximum = Math.Max(0, size.Width - client.Width);
			_control.Invalidate();
		}

		/// <summary>
		/// Paints the visible bars at the right and bottom edges of the control's window.
		/// </summary>
		public void NcPaint(IntPtr hdc)
		{
			if (!Use || hdc == IntPtr.Zero)
				return;
			bool v = VerticalScrollBarIsVisible, h = HorizontalScrollBarIsVisible;
			if (!v && !h)
				return;
			int vw = SystemInformation.VerticalScrollBarWidth, hh = SystemInformation.HorizontalScrollBarHeight;
			var rc = new Rectangle(Point.Empty, _control.Size);
			bool rtl = _rtlScrollingSupported && _control.RightToLeft == RightToLeft.Yes;
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				if (v)
				{
					var r = new Rectangle(rtl ? rc.Left : rc.Right - vw, rc.Top, vw, rc.Height - (h ? hh : 0));
					_vBar.SetBounds(g, r);
					_vBar.Render(g, r);
				}
				if (h)
				{
					var r = new Rectangle(rc.Left + (rtl && v ? vw : 0), rc.Bottom - hh, rc.Width - (v ? vw : 0), hh);
					_hBar.SetBounds(g, r);
					_hBar.Render(g, r);
				}
			}
		}
	}
}
