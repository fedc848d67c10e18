using System;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Shows the value of a node cell as the text of a combo box: a grid of one row whose last cell
	/// holds the text.
	/// </summary>
	internal class ComboBoxPresenterElement : GridPanel, ICellContentPresenter, IToolTipElement
	{
		private readonly TextElement _text;
		private string _format;

		public ComboBoxPresenterElement() : base(new Style(), 1, 1)
		{
			_text = new TextElement(new Style(), null);
			Rows[0].Children.Add(_text);
		}

		public string ToolTipText
		{
			get { return _text.Text; }
		}

		public virtual void SetValue(object value)
		{
			IFormattable formattable = value as IFormattable;
			_text.Text = formattable != null && !string.IsNullOrEmpty(_format) ? formattable.ToString(_format, null) : Convert.ToString(value);
		}

		public void SetStyle(TreeNodeCellStyles styles)
		{
			_text.Style.HorizontalAlignment = TreeNodeCellStyles.FromHorizontalAlignment(styles.HorizontalAlign);
			_text.Style.VerticalAlignment = TreeNodeCellStyles.FromVerticalAlignment(styles.VerticalAlign);
		}

		public void SetFormat(string format)
		{
			_format = format;
		}
	}
}
