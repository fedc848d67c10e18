namespace C1.WPF.Chart.Interaction
{
	/// <summary>
	/// Specifies the alignment of the line marker popup relative to the marker.
	/// </summary>
	public enum LineMarkerAlignment
	{
		/// <summary>
		/// Specifies that the content is aligned with the right.
		/// </summary>
		Right,

		/// <summary>
		/// Specifies that the content is aligned with the left.
		/// </summary>
		Left,

		/// <summary>
		/// Specifies that the content is aligned automatically.
		/// </summary>
		Auto,

		/// <summary>
		/// Specifies that the content is aligned with the top.
		/// </summary>
		Top = 6,
		
		/// <summary>
		/// Specifies that the content is aligned with the bottom.
		/// </summary>
		Bottom = 4
	}
}
