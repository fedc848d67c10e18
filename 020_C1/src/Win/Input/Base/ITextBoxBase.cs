using System;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// The members a text box control shares with the inner TextBox it wraps.
	/// </summary>
	internal interface ITextBoxBase
	{
		string Text { get; set; }

		int SelectionStart { get; set; }

		int SelectionLength { get; set; }

		void Select(int start, int length);

		void SelectAll();

		event EventHandler Click;
	}
}
