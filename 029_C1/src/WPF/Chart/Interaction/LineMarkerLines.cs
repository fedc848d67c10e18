namespace C1.WPF.Chart.Interaction
{
	/// <summary>
	/// Specifies the axis lines provided by the LineMarker.
	/// </summary>
	public enum LineMarkerLines
	{
		/// <summary>
		/// The LineMarker doesn't provide any lines.
		/// </summary>
		None,

		/// <summary>
		/// The line parallel to the vertical axis is provided by the LineMarker.
		/// </summary>
		Vertical,

		/// <summary>
		/// The line parallel to the horizontal axis is provided by the LineMarker.
		/// </summary>
		Horizontal,

		/// <summary>
		/// The lines parallel to both the horizontal and vertical axis are provided by the LineMarker.
		/// </summary>
		Both
	}
}
