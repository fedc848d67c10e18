/*
 * Extends the text-box view with a dropped-down flag, its element and a DropDownClick event.
 */
using System;
using C1.Framework;

namespace C1.Win.Input.View
{
	internal interface IComboBoxView : ITextBoxView, IInputView, IDisposable, C1.Win.Input.View.ITextBoxBaseView
	{
		bool IsDroppedDown { get; set; }

		Element GetElement();

		event EventHandler DropDownClick;
	}
}
