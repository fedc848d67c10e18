using System;

namespace C1.Util.Win
{
	/// <summary>
	/// Windows constants the controls share: the scroll-bar commands of WM_HSCROLL/WM_VSCROLL.
	/// </summary>
	internal static class NativeMembers
	{
		internal const int SB_LINEUP = 0;
		internal const int SB_LINEDOWN = 1;
		internal const int SB_PAGEUP = 2;
		internal const int SB_PAGEDOWN = 3;
		internal const int SB_THUMBPOSITION = 4;
		internal const int SB_THUMBTRACK = 5;
		internal const int SB_TOP = 6;
		internal const int SB_BOTTOM = 7;
		internal const int SB_ENDSCROLL = 8;
	}
}
