using System;

namespace C1.Win.Design.Client.Enums.FlexGrid
{
	/// <summary>
	/// Provides a list of editing options for <see cref="ColumnExBase.EditFlags"/>
	/// </summary>
	[Flags]
	internal enum EditFlags
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,
		/// <summary>
		/// Auto-completion.
		/// Enables auto-search on drop-down list columns.  The idea is that when the user types a key 
		/// the control will show a list of items in the column that start with that character.  If the user 
		/// hits a subsequent key, the list will focus on items that start with those characters.  
		/// </summary>
		AutoSearch = 0x01,
		/// <summary>
		/// Toggles checkbox state on double-click.        
		/// </summary>
		CycleOnDoubleClick = 0x02,
		/// <summary>
		/// Enables multi-selection.
		/// </summary>
		MultiCheck = 0x04,
		/// <summary>
		/// Edits the column with a numeric control (see <see cref="ColumnExBase.DataType"/>).
		/// Displays a <see cref="NumericUpDown"/> control for editing <see cref="ColumnExBase.DataType"/> columns, allowing the user to change the numbers using the keyboard or "spinner" buttons. The click, drag, and mouse wheel operations on the cell affect the number shown in the list box.
		/// </summary>
		UseNumericEditor = 0x08,
		/// <summary>
		/// Only commits combo and other lists upon value selection or when the grid's
		/// <see cref="EditOptions"/> is changed.        
		/// </summary>
		DelayedCommit = 0x10,
		/// <summary>
		/// Allow navigation keys to exit edit mode.  It also moves to
		/// the next or previous cell.
		/// </summary>
		ExitOnLeftRightKeys = 0x20,
		/// <summary>
		/// Starts editing on typing.        
		/// </summary>
		EditOnRequest = 0x40,
		/// <summary>
		/// All editing options.
		/// </summary>
		All = 0x7f
	}
}
