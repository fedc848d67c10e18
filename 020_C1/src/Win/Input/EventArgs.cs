using System;
using System.ComponentModel;
using C1.Framework;

namespace C1.Win.Input
{
	/// <summary>
	/// Provides data for the UpDownButtonClick event.
	/// </summary>
	public class UpDownButtonClickEventArgs : EventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="UpDownButtonClickEventArgs"/> class.</summary>
		/// <param name="delta">Positive for up, negative for down.</param>
		/// <param name="handled">Whether the click is already handled.</param>
		public UpDownButtonClickEventArgs(int delta, bool handled)
		{
			Delta = delta;
			Handled = handled;
		}

		/// <summary>Gets the direction of the spin: positive for up, negative for down.</summary>
		public int Delta { get; }

		/// <summary>Gets or sets a value indicating whether a handler did the spin itself.</summary>
		public bool Handled { get; set; }
	}

	/// <summary>
	/// Provides data for the event raised when the icon of a control changes.
	/// </summary>
	public class IconChangedEventArgs : EventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="IconChangedEventArgs"/> class.</summary>
		public IconChangedEventArgs(C1Icon icon)
		{
			Icon = icon;
		}

		/// <summary>Gets the new icon.</summary>
		public C1Icon Icon { get; }
	}

	/// <summary>
	/// Provides data for the ItemClicked event of a split button.
	/// </summary>
	public class ItemClickedEventArgs : EventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="ItemClickedEventArgs"/> class.</summary>
		public ItemClickedEventArgs(SplitButtonItem clickedItem)
		{
			ClickedItem = clickedItem;
		}

		/// <summary>Gets the clicked item.</summary>
		public SplitButtonItem ClickedItem { get; }
	}

	/// <summary>
	/// Provides data for the event raised before a range slider shows its value tooltip.
	/// </summary>
	public class BeforeTooltipShowEventArgs : CancelEventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="BeforeTooltipShowEventArgs"/> class.</summary>
		public BeforeTooltipShowEventArgs(string text)
		{
			Text = text;
		}

		/// <summary>Gets or sets the tooltip text.</summary>
		public string Text { get; set; }
	}
}
