using System.Windows.Forms;

namespace C1.Win.Input.View
{
	internal partial class InternalTextBox
	{
		/// <summary>
		/// A focus that arrives while the holder is still loading its properties starts no edit; the
		/// base handling follows in WndProc.
		/// </summary>
		private void WmSetFocus(ref Message m)
		{
			if (Holder != null && Holder.Initialization)
			{
				_focusLost = true;
			}
		}
	}
}
