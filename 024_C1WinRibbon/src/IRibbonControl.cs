namespace C1.Win.Ribbon
{
	/// <summary>
	/// The ribbon that holds the ribbon's items (handed in when they are loaded): its item containers
	/// ask it to lay out and repaint after a change.
	/// </summary>
	internal interface IRibbonControl
	{
		/// <summary>Gets whether the ribbon is being set up; changes then need no update.</summary>
		bool Initializing { get; }

		/// <summary>Updates the ribbon after a change of its items.</summary>
		void UpdateState(bool layout, bool repaint);
	}
}
