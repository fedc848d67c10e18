using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A text label.
	/// </summary>
	public class InputLabel : InputComponent
	{
		internal override Control CreateControl()
		{
			// Not auto-sized, so the element keeps this fixed 23-pixel height, with the text
			// centred vertically.
			return new Label { AutoSize = false, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Height = 23 };
		}
	}
}
