using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A text box with an input mask.
	/// </summary>
	public class InputMaskedTextBox : InputTextBox
	{
		internal override TextBoxBase CreateTextBox()
		{
			return new MaskedTextBox { Width = 120 };
		}

		/// <summary>Gets or sets the input mask.</summary>
		[DefaultValue("")]
		public string Mask
		{
			get { return ((MaskedTextBox)Control).Mask; }
			set { ((MaskedTextBox)Control).Mask = value; }
		}
	}
}
