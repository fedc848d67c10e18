using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A button with a drop-down part: a click on the button raises <see cref="Click"/>, a click on the
	/// arrow at its right shows the options as a menu.
	/// </summary>
	public class InputSplitButton : InputMenu
	{
		private const int ArrowWidth = 16;

		internal override Control CreateControl()
		{
			var button = new Button { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 0, ArrowWidth, 0) };
			button.MouseUp += (s, e) =>
			{
				if (e.Button != MouseButtons.Left)
					return;
				if (e.X >= button.Width - ArrowWidth)
					ShowMenu();
				else
					OnClick(EventArgs.Empty);
			};
			return button;
		}

		/// <summary>Occurs when the button part is clicked.</summary>
		public event EventHandler Click;

		/// <summary>Raises <see cref="Click"/>.</summary>
		protected virtual void OnClick(EventArgs e)
		{
			Click?.Invoke(this, e);
		}
	}
}
