using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A horizontal line between groups of items; the items after it start a new row.
	/// </summary>
	public class InputSeparator : InputComponent
	{
		/// <summary>Initializes a new instance of the <see cref="InputSeparator"/> class.</summary>
		public InputSeparator()
		{
			Break = true;
			Width = 260;
		}

		internal override Control CreateControl()
		{
			return new Label { AutoSize = false, Height = 2, BorderStyle = BorderStyle.Fixed3D };
		}
	}
}
