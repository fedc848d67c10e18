using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A check box; bound, its state is written to the field when it changes.
	/// </summary>
	public class InputCheckBox : InputComponent
	{
		internal override Control CreateControl()
		{
			var box = CreateButton();
			box.AutoSize = true;
			if (box is CheckBox)
				((CheckBox)box).CheckedChanged += (s, e) => CommitValue();
			else
				((RadioButton)box).CheckedChanged += (s, e) => CommitValue();
			return box;
		}

		internal virtual ButtonBase CreateButton()
		{
			return new CheckBox();
		}

		/// <summary>Gets or sets a value indicating whether the item is checked.</summary>
		[DefaultValue(false)]
		public bool Checked
		{
			get { return Control is CheckBox ? ((CheckBox)Control).Checked : ((RadioButton)Control).Checked; }
			set
			{
				if (Control is CheckBox)
					((CheckBox)Control).Checked = value;
				else
					((RadioButton)Control).Checked = value;
			}
		}

		internal override bool SupportsValue
		{
			get { return true; }
		}

		internal override object Value
		{
			get { return Checked; }
			set { Checked = value is bool && (bool)value; }
		}
	}
}
