using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A combo box of its options; bound, it shows and writes the value of the chosen option, or the
	/// typed text when no option stands for it.
	/// </summary>
	public class InputComboBox : InputDropDown
	{
		private ComboBox Box
		{
			get { return (ComboBox)Control; }
		}

		internal override Control CreateControl()
		{
			var box = new ComboBox { Width = 120 };
			box.SelectedIndexChanged += (s, e) => CommitValue();
			box.Validated += (s, e) => CommitValue();
			return box;
		}

		internal override void RefreshOptions()
		{
			Box.Items.Clear();
			foreach (InputOption option in Items)
				Box.Items.Add(option);
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get
			{
				var option = Box.SelectedItem as InputOption;
				return option != null ? option.Value ?? option.Text : Box.Text;
			}
			set
			{
				if (!XInputElement.OptionsRefreshed)
				{
					XInputElement.OptionsRefreshed = true;
					RefreshOptions();
				}
				foreach (InputOption option in Items)
				{
					if (Equals(option.Value ?? option.Text, value) || option.Text == Convert.ToString(value, CultureInfo))
					{
						Box.SelectedItem = option;
						return;
					}
				}
				Box.SelectedIndex = -1;
				Box.Text = value is DBNull || value == null ? "" : Convert.ToString(value, CultureInfo);
			}
		}
	}
}
