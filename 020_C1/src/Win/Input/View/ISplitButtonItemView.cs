/*
 * Defines one item of a split button menu: text, icon, checked, enabled and visible flags, and
 * whether its own drop-down is empty or open. Clicks and hot changes arrive as events.
 */
using System;
using C1.Framework;

namespace C1.Win.Input.View
{
	internal interface ISplitButtonItemView : IDisposable
	{
		string Text { get; set; }
		C1Icon Icon { get; set; }
		bool Checked { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool DropDownIsEmpty { get; set; }
		bool DroppedDown { get; set; }
		bool IsHot { get; }

		ISplitButtonItem GetItem();
		Element GetElement();

		event EventHandler Click;
		event EventHandler HotChanged;
	}
}
