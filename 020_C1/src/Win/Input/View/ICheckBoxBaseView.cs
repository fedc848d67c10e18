/*
 * Adds check alignment and the WinForms Appearance to the button view; the check-box and
 * radio-button views both build on it.
 */
namespace C1.Win.Input.View
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using C1.Framework;

	internal interface ICheckBoxBaseView : IButtonBaseView, IContentView, IInputView, IDisposable
	{
		ContentAlignment CheckAlign { get; set; }
		Appearance Appearance { get; set; }

	}
}
