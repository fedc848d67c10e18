/*
 * Adds a content style, pressed and default flags, and a repaint request to the content and input
 * views.
 */
using System;
using C1.Framework;

namespace C1.Win.Input.View
{
	internal interface IButtonBaseView : IContentView, IInputView, IDisposable
	{
		Style ContentStyle { get; set; }

		bool IsPressed { get; set; }
		bool IsDefault { get; set; }

		void Invalidate();
	}
}
