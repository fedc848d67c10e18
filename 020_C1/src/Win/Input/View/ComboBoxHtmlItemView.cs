namespace C1.Win.Input.View
{
	using Util = C1.Win.Input.Utils.Util;

	/// <summary>
	/// A combo box item shown as HTML: its display text put into the combo box's HTML pattern.
	/// </summary>
	internal class ComboBoxHtmlItemView : ComboBoxItemView
	{
		private readonly IComboBoxItemsFactoryHolder _comboBox;
		private readonly C1.Framework.Html.HtmlElement _html = new C1.Framework.Html.HtmlElement(false);

		public ComboBoxHtmlItemView(ComboBoxItem item, IComboBoxItemsFactoryHolder comboBox, bool isRtl) : base(item)
		{
			_comboBox = comboBox;
			Children.Clear();
			Children.Add(_html);
			UpdateContent();
		}

		public new void UpdateContent()
		{
			var item = GetItem();
			var pattern = _comboBox.GetActualHtmlPattern();
			_html.Html = string.IsNullOrEmpty(pattern)
				? Util.XmlEscape(item.DisplayText ?? "")
				: _comboBox.ItemMode == ComboBoxItemMode.HtmlPattern
					? Util.GetHtmlPatternString(item.Value ?? item, item.DisplayText, pattern)
					: Util.GetHtmlString(item.DisplayText, pattern);
		}
	}
}
