using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid.Util.BaseControls
{
	/// <summary>
	/// The grid's scrollable base: 003's <see cref="C1.Framework.ScrollableControl"/> with update
	/// counting, cancellable scrolls, scroll-bar commands the control may change, scroll tips,
	/// right-to-left layout and theme notifications.
	/// </summary>
	public abstract class ScrollableControl : C1.Framework.ScrollableControl
	{
		private int _updateCount;
		private Point _supposedScrollPosition;
		private ToolTip _scrollTip;

		/// <summary>
		/// Suspends painting until <see cref="EndUpdate"/> is called.
		/// </summary>
		public virtual void BeginUpdate()
		{
			_updateCount++;
		}

		/// <summary>
		/// Resumes painting suspended by <see cref="BeginUpdate"/>.
		/// </summary>
		public virtual void EndUpdate()
		{
			if (_updateCount > 0)
				_updateCount--;
			if (_updateCount == 0)
				Invalidate();
		}

		/// <summary>
		/// The number of pending <see cref="BeginUpdate"/> calls.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal int UpdateCount
		{
			get { return _updateCount; }
			set { _updateCount = value; }
		}

		/// <summary>
		/// Whether the scroll bars stay visible when there is nothing to scroll.
		/// </summary>
		internal bool ForceScrollBars { get; set; }

		/// <summary>
		/// The width of the vertical scroll bar.
		/// </summary>
		internal int VerticalScrollBarWidth
		{
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		/// <summary>
		/// Gets whether the control lays out from right to left.
		/// </summary>
		[Browsable(false)]
		public bool Rtl
		{
			get { return RightToLeft == RightToLeft.Yes; }
		}

		/// <summary>
		/// The scroll position a scroll in progress is about to set (read by <see cref="OnBeforeScroll"/>).
		/// </summary>
		internal Point SupposedScrollPosition
		{
			get { return _supposedScrollPosition; }
		}

		internal bool ScrollTrackInternal
		{
			get { return ScrollTrack; }
			set { ScrollTrack = value; }
		}

		/// <summary>
		/// Whether dragging the vertical thumb shows a tip (its text comes from <see cref="OnScrollTip"/>).
		/// </summary>
		internal bool ScrollTipsInternal { get; set; }

		/// <summary>
		/// The text of the scroll tip shown while the thumb is dragged.
		/// </summary>
		internal string ScrollTipTextInternal { get; set; }

		/// <summary>
		/// Sets the scroll position, after <see cref="OnBeforeScroll"/> lets it happen, and calls
		/// <see cref="OnAfterScroll"/> when it changed.
		/// </summary>
		public override Point ScrollPosition
		{
			get { return base.ScrollPosition; }
			set
			{
				if (value == base.ScrollPosition)
				{
					base.ScrollPosition = value;
					return;
				}
				_supposedScrollPosition = value;
				CancelEventArgs e = new CancelEventArgs();
				OnBeforeScroll(e);
				if (e.Cancel)
					return;
				base.ScrollPosition = value;
				OnAfterScroll(e);
			}
		}

		/// <summary>
		/// Lets the control change the position a scroll-bar command gives; the base keeps it.
		/// </summary>
		/// <returns>The new position of the bar.</returns>
		protected virtual int OnChangeScrollBarPosition(int cmd, bool verticalBar, int curPos, int trackPos)
		{
			return -1;
		}

		/// <summary>
		/// Handles the scroll-bar messages, giving the control the say over the new position first.
		/// </summary>
		protected override void HandleScrollMessage(Message m)
		{
			bool vertical = m.Msg == WM_VSCROLL;
			int bar = vertical ? SB_VERT : SB_HORZ;
			int cmd = (int)((long)m.WParam.ToInt64() & 0xFFFF);
			int curPos = GetScrollPos(bar);
			int trackPos = GetTrackPos(bar);

			if (vertical && cmd == SB_THUMBTRACK && ScrollTipsInternal)
				ShowScrollTip(trackPos);
			else if (cmd == SB_ENDSCROLL && _scrollTip != null)
				_scrollTip.Hide(this);

			int newPos = OnChangeScrollBarPosition(cmd, vertical, curPos, trackPos);
			if (newPos < 0)
			{
				base.HandleScrollMessage(m);
				return;
			}
			if (newPos == curPos)
				return;
			SetScrollPos(bar, newPos);
			Point pos = ScrollPosition;
			if (vertical)
				pos.Y = -GetScrollPos(SB_VERT);
			else
				pos.X = -GetScrollPos(SB_HORZ);
			ScrollPosition = pos;
		}

		private void ShowScrollTip(int trackPos)
		{
			ScrollTipTextInternal = null;
			OnScrollTip(trackPos);
			if (string.IsNullOrEmpty(ScrollTipTextInternal))
				return;
			if (_scrollTip == null)
				_scrollTip = new ToolTip();
			Point pt = PointToClient(Control.MousePosition);
			_scrollTip.Show(ScrollTipTextInternal, this, Rtl ? pt.X + 10 : pt.X - 10, pt.Y);
		}

		/// <summary>
		/// Called before the scroll position changes; setting <see cref="CancelEventArgs.Cancel"/> keeps it.
		/// </summary>
		internal virtual void OnBeforeScroll(CancelEventArgs e)
		{
		}

		/// <summary>
		/// Called after the scroll position changed.
		/// </summary>
		internal virtual void OnAfterScroll(CancelEventArgs e)
		{
		}

		/// <summary>
		/// Called while the vertical thumb is dragged with scroll tips on; sets <see cref="ScrollTipTextInternal"/>.
		/// </summary>
		protected virtual void OnScrollTip(int newValue)
		{
		}

		/// <summary>
		/// Called when the theme of the control changed.
		/// </summary>
		protected virtual void OnThemeChanged()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _scrollTip != null)
			{
				_scrollTip.Dispose();
				_scrollTip = null;
			}
			base.Dispose(disposing);
		}
	}
}
