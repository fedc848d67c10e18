using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A push button.
	/// </summary>
	public class InputButton : InputComponent
	{
		internal override Control CreateControl()
		{
			var button = new Button { AutoSize = true };
			button.Click += (s, e) => OnClick(e);
			return button;
		}

		/// <summary>Occurs when the button is clicked.</summary>
		public event EventHandler Click;

		/// <summary>Raises <see cref="Click"/>.</summary>
		protected virtual void OnClick(EventArgs e)
		{
			Click?.Invoke(this, e);
		}
	}
}
