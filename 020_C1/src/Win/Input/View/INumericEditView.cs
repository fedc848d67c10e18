/*
 * Extends the text-box view with click events for its up and down buttons.
 */
using System;

namespace C1.Win.Input.View
{
	internal interface INumericEditView : ITextBoxView, IInputView, IDisposable, C1.Win.Input.View.ITextBoxBaseView
	{
		event EventHandler UpButtonClick;
		event EventHandler DownButtonClick;
	}
}
