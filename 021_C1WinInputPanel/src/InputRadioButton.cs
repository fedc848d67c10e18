using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A radio button.
	/// </summary>
	public class InputRadioButton : InputCheckBox
	{
		internal override ButtonBase CreateButton()
		{
			return new RadioButton();
		}
	}
}
