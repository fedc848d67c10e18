using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// An image.
	/// </summary>
	public class InputImage : InputComponent
	{
		internal override Control CreateControl()
		{
			// AutoSize mode makes the picture box take the size of its image.
			return new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize };
		}

		/// <summary>Gets or sets the image shown.</summary>
		[DefaultValue(null)]
		public Image Image
		{
			get { return ((PictureBox)Control).Image; }
			set
			{
				((PictureBox)Control).Image = value;
				// Marks the element dirty so the next layout measures the control again with the
				// new image.
				XInputElement.SetDirty(true);
			}
		}
	}
}
