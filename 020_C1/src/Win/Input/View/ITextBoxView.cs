/*
 * Extends the text-box base view with hot, focus and enabled state, repainting, and methods that
 * receive focus and mouse enter/leave notifications.
 */
using System;

using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	internal interface ITextBoxView : IInputView, IDisposable, ITextBoxBaseView
	{
		bool IsHot { get; set; }

		bool Focused { get; }
		bool IsEnabled { get; }

		void Invalidate();

		void OnGotFocus(EventArgs e);
		void OnLostFocus(EventArgs e);
		void OnMouseEnter(EventArgs e);
		void OnMouseLeave(EventArgs e);
	}
}
