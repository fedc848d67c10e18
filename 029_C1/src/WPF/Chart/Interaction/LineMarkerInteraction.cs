namespace C1.WPF.Chart.Interaction
{
	/// <summary>
	/// The optional interaction provided by the LineMarker.
	/// </summary>
	public enum LineMarkerInteraction
	{
		/// <summary>
		/// The LineMarker does not have any interaction.
		/// </summary>
		None,

		/// <summary>
		/// The LineMarker responds to left mouse button click by moving its location.
		/// The LineMarker will be moved to the mouse position.
		/// </summary>
		Move,

		/// <summary>
		/// The LineMarker responds to left mouse button pressed, drag and release by moving its location.
		/// </summary>
		Drag
	}
}
