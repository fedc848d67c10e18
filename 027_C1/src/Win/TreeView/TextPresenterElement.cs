using System;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Shows the value of a node cell as text, in the column's display format.
	/// </summary>
	internal class TextPresenterElement : TextElement, ICellContentPresenter
	{
		private string _format;

		public TextPresenterElement() : base(new Style(), null)
		{
		}

		public void SetValue(object value)
		{
			IFormattable formattable = value as IFormattable;
			Text = formattable != null && !string.IsNullOrEmpty(_format) ? formattable.ToString(_format, null) : Convert.ToString(value);
		}

		public void SetStyle(TreeNodeCellStyles styles)
		{
			Style.HorizontalAlignment = TreeNodeCellStyles.FromHorizontalAlignment(styles.HorizontalAlign);
			Style.VerticalAlignment = TreeNodeCellStyles.FromVerticalAlignment(styles.VerticalAlign);
		}

		public void SetFormat(string format)
		{
			_format = format;
		}
	}
}
