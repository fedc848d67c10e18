/*
 * Defines the base of the input views: applying a theme style and rescaling constants for a device
 * DPI.
 */
using System;

using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	internal interface IInputView : IDisposable
	{
		void ApplyStyle(C1.Win.Themes.BaseStyle style);
		void RescaleConstantsForDpi(int deviceDpi);
	}
}
