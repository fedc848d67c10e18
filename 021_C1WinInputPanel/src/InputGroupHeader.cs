using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// The bold title of a group of items; the items after it start a new row.
	/// </summary>
	public class InputGroupHeader : InputComponent
	{
		/// <summary>Initializes a new instance of the <see cref="InputGroupHeader"/> class.</summary>
		public InputGroupHeader()
		{
			Break = true;
		}

		internal override Control CreateControl()
		{
			var label = new Label { AutoSize = true };
			label.Font = new Font(label.Font, FontStyle.Bold);
			return label;
		}
	}
}
