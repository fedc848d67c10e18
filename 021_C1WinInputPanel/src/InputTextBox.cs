using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A text box; bound, its text is written to the field when it is left.
	/// </summary>
	public class InputTextBox : InputComponent
	{
		internal override Control CreateControl()
		{
			var textBox = CreateTextBox();
			textBox.Validated += (s, e) => CommitValue();
			return textBox;
		}

		internal virtual TextBoxBase CreateTextBox()
		{
			return new TextBox { Width = 120 };
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Control.Text; }
			set { Control.Text = value is DBNull || value == null ? "" : Convert.ToString(value, CultureInfo); }
		}
	}
}
