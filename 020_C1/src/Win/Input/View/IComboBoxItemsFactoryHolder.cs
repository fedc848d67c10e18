/*
 * Supplies the items, item mode, HTML pattern and right-to-left flag that combo item views are
 * built from.
 */
namespace C1.Win.Input.View
{
	internal interface IComboBoxItemsFactoryHolder
	{
		string HtmlPattern { get; }
		ComboBoxItemMode ItemMode { get; }
		ComboBoxItemCollection Items { get; }
		bool IsRtl { get; }

		string GetActualHtmlPattern();
	}
}
