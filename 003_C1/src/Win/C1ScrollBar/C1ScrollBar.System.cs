using System;
using System.Drawing;

namespace C1.Win.C1ScrollBar
{
	public partial class C1ScrollBar
	{
		/// <summary>
		/// Paints the bar with the visual style of the system (uxtheme's SCROLLBAR class): the arrow
		/// buttons, the two track parts and the thumb with its gripper, each in its current state.
		/// </summary>
		private void DrawSystemSB(Graphics g, Rectangle rc)
		{
			Rectangle la = _lowerArrBounds, ua = _upperArrBounds, lt, ut;
			bool thumbVisible = _thumbVisible && !_disabledScroll;
			if (!_vertical)
			{
				lt = new Rectangle(la.Right, la.Top, (thumbVisible ? _thumbBounds.Left : ua.Left) - la.Right, la.Height);
				ut = thumbVisible ? new Rectangle(_thumbBounds.Right, la.Top, ua.Left - _thumbBounds.Right, la.Height) : Rectangle.Empty;
			}
			else
			{
				lt = new Rectangle(la.Left, la.Bottom, la.Width, (thumbVisible ? _thumbBounds.Top : ua.Top) - la.Bottom);
				ut = thumbVisible ? new Rectangle(la.Left, _thumbBounds.Bottom, la.Width, ua.Top - _thumbBounds.Bottom) : Rectangle.Empty;
			}

			IntPtr hTheme = NativeMethods.OpenThemeData(Handle, "SCROLLBAR");
			IntPtr hdc = g.GetHdc();
			try
			{
				int lowerArrow = _vertical ? Win32.ABS_UPNORMAL : Win32.ABS_LEFTNORMAL;
				int upperArrow = _vertical ? Win32.ABS_DOWNNORMAL : Win32.ABS_RIGHTNORMAL;
				DrawThemePart(hTheme, hdc, Win32.SBP_ARROWBTN, ArrowStateId(lowerArrow, _lowerArrState), la);
				DrawThemePart(hTheme, hdc, Win32.SBP_ARROWBTN, ArrowStateId(upperArrow, _upperArrState), ua);
				DrawThemePart(hTheme, hdc, _vertical ? Win32.SBP_UPPERTRACKVERT : Win32.SBP_UPPERTRACKHORZ, StateId(_lowerTrackState), lt);
				DrawThemePart(hTheme, hdc, _vertical ? Win32.SBP_LOWERTRACKVERT : Win32.SBP_LOWERTRACKHORZ, StateId(_upperTrackState), ut);
				if (thumbVisible)
				{
					DrawThemePart(hTheme, hdc, _vertical ? Win32.SBP_THUMBBTNVERT : Win32.SBP_THUMBBTNHORZ, StateId(_thumbState), _thumbBounds);
					DrawThemePart(hTheme, hdc, _vertical ? Win32.SBP_GRIPPERVERT : Win32.SBP_GRIPPERHORZ, StateId(_thumbState), _thumbBounds);
				}
			}
			finally
			{
				g.ReleaseHdc(hdc);
				if (hTheme != IntPtr.Zero)
					NativeMethods.CloseThemeData(hTheme);
			}
		}

		private static void DrawThemePart(IntPtr hTheme, IntPtr hdc, int part, int state, Rectangle r)
		{
			if (r.Width > 0 && r.Height > 0)
			{
				var rect = new Win32.RECT(r);
				NativeMethods.DrawThemeBackground(hTheme, hdc, part, state, ref rect, IntPtr.Zero);
			}
		}

		/// <summary>
		/// The arrow state ids run in groups of four per direction (normal, hot, pressed, disabled);
		/// the hover ids follow all of them, one per direction.
		/// </summary>
		private static int ArrowStateId(int normalId, PartState state)
		{
			switch (state)
			{
				case PartState.Hot: return normalId + 1;
				case PartState.Pressed: return normalId + 2;
				case PartState.Disabled: return normalId + 3;
				case PartState.Hover: return Win32.ABS_UPHOVER + (normalId - Win32.ABS_UPNORMAL) / 4;
				default: return normalId;
			}
		}

		private static int StateId(PartState state)
		{
			switch (state)
			{
				case PartState.Hot: return Win32.SCRBS_HOT;
				case PartState.Pressed: return Win32.SCRBS_PRESSED;
				case PartState.Disabled: return Win32.SCRBS_DISABLED;
				case PartState.Hover: return Win32.SCRBS_HOVER;
				default: return Win32.SCRBS_NORMAL;
			}
		}
	}
}
