using System;
using System.Windows.Forms;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
	/// <summary>
	/// The input method editor attached to one control, as a furigana source is handed it while editing.
	/// </summary>
	internal class Ime
	{
		public Ime(Control target)
		{
			Target = target;
		}

		/// <summary>Gets the control the IME types into.</summary>
		public Control Target { get; }
	}
}
