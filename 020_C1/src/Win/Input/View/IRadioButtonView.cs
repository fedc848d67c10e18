/*
 * Extends the check-box base view so its checked state is set by a method call.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
	internal interface IRadioButtonView : ICheckBoxBaseView, IButtonBaseView, IContentView, IInputView, IDisposable
	{
		void SetChecked(bool check);
	}
}
