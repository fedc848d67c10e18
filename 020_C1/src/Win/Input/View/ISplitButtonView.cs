/*
 * Extends the button view with a dropped-down flag, its element and a DropDownClick event.
 */
using System;

namespace C1.Win.Input.View
{
	internal interface ISplitButtonView : IButtonBaseView, IContentView, IInputView, IDisposable
	{
		bool IsDroppedDown { get; set; }
		C1.Framework.Element GetElement();

		event EventHandler DropDownClick;
	}
}
