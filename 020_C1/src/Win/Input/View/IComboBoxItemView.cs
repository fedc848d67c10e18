/*
 * Wraps one ComboBoxItem as a rendered element, raising events on click and hot change;
 * UpdateContent refreshes it.
 */
using System;
using C1.Framework;

namespace C1.Win.Input.View
{
	internal interface IComboBoxItemView : IDisposable
	{
		bool IsHot { get; }
		Element GetElement();
		ComboBoxItem GetItem();
		void UpdateContent();

		event EventHandler Click;
		event EventHandler HotChanged;
	}
}
