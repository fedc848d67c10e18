using System.Windows.Forms;
using C1.Win.SuperTooltip;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A label that shows HTML text.
	/// </summary>
	public class InputHtmlLabel : InputComponent
	{
		internal override Control CreateControl()
		{
			return new C1SuperLabel { AutoSize = true };
		}
	}
}
