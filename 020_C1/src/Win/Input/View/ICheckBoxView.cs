/*
 * Extends the check-box base view so its check state is set by a method call.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
	internal interface ICheckBoxView : ICheckBoxBaseView, IButtonBaseView, IContentView, IInputView, IDisposable
	{
		void SetCheckState(CheckState checkState);
	}
}
