/*
 * Defines a split button's drop-down: a scrollable panel, a stack panel and an item column, height
 * limits, the item list, style, right-to-left flag, and selecting an element.
 */
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	internal interface ISplitButtonDropDownView
	{
		void ApplyStyle(BaseStyle style, int dpi);
		Element GetElement();

		ScrollablePanel ScrollablePanel { get; }
		SplitScrollablePanel StackPanel { get; }
		ColumnPanel ItemPanel { get; }
		int MaxHeight { get; set; }
		int MinHeight { get; set; }
		ElementList Items { get; }
		long ForbidMouseEnterTime { get; set; }
		Style Style { get; }
		bool RightToLeft { get; set; }

		void SelectedItem(Element element);
	}
}
