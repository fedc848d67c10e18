using System;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Provides data for the ItemClicked event of a menu.
	/// </summary>
	public class InputMenuEventArgs : EventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="InputMenuEventArgs"/> class.</summary>
		public InputMenuEventArgs(InputOption option)
		{
			Option = option;
		}

		/// <summary>Gets the chosen option.</summary>
		public InputOption Option { get; }
	}
}
