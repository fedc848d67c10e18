using System;

namespace C1.Win.Design.Client.Enums.FlexGrid
{
	/// <summary>
	/// Specifies flags for <see cref="FlexGridScrollOptions"/> property.
	/// </summary>
	[Flags]
	internal enum ScrollFlags
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// Controls the way the grid controls display scroll bars. The grid can have horizontal scroll bars, vertical scroll bars, or both. When the AlwaysVisible option is set, the bars are displayed at all times. Otherwise they will appear only when they are needed. To control the behavior of scroll bars you can also set the <see cref="ShowScrollBars"/> property.
		/// </summary>
		AlwaysVisible = 0x01,
		/// <summary>
		/// By default the scroll bars move one pixel in response to arrow keys or scroll bar up/down clicks. You can select the ScrollByRowColumn option to make the scrollbars move one row/column instead.
		/// </summary>
		ScrollByRowColumn = 0x02,
		/// <summary>
		/// Supresses scrolling while the user is dragging the scroll thumb. The scroll is performed when the mouse button is released. This makes sense only for large grids. For small grids that scroll quickly, it is better to disable this option.
		/// </summary>
		DelayedScroll = 0x04,
		/// <summary>
		/// Specifies whether scroll tips are shown when scrolling a <see cref="FlexGridBase"/>.
		/// </summary>
		ShowScrollTips = 0x08,
		/// <summary>
		/// Keeps <see cref="FlexGridBase"/> merged cell positions after scrolling.
		/// </summary>
		KeepMergedRangePosition = 0x10,
	}
}
