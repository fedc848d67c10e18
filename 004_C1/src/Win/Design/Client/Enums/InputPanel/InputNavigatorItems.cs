using System;

namespace C1.Win.Design.Client.Enums.InputPanel
{
	/// <summary>
	/// Specifies buttons for <see cref="C1InputPanel"/> to show.
	/// </summary>
	[Flags]
	internal enum InputNavigatorItems
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Move first button.
		/// </summary>
		MoveFirstButton = 0x01,
		/// <summary>
		/// Move previous button.
		/// </summary>
		MovePreviousButton = 0x02,
		/// <summary>
		/// Position input panel.
		/// </summary>
		PositionInputBox = 0x04,
		/// <summary>
		/// Count label.
		/// </summary>
		CountLabel = 0x08,
		/// <summary>
		/// Move next button.
		/// </summary>
		MoveNextButton = 0x10,
		/// <summary>
		/// Move last button.
		/// </summary>
		MoveLastButton = 0x20,
		/// <summary>
		/// Add new button.
		/// </summary>
		AddNewButton = 0x40,
		/// <summary>
		/// Delete button.
		/// </summary>
		DeleteButton = 0x80,
		/// <summary>
		/// Apply buttons.
		/// </summary>
		ApplyButton = 0x100,
		/// <summary>
		/// Cancel button.
		/// </summary>
		CancelButton = 0x200,
		/// <summary>
		/// All items.
		/// </summary>
		All = 0x3ff
	}
}
