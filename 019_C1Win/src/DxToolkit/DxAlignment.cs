namespace C1.Win.DxToolkit
{
	/// <summary>
	/// Placement of elements along one axis of a panel.
	/// </summary>
	internal enum DxAlignment
	{
		/// <summary>At the start (left or top).</summary>
		Near,
		/// <summary>Centered.</summary>
		Center,
		/// <summary>At the end (right or bottom).</summary>
		Far,
		/// <summary>Stretched over the available space.</summary>
		Spread
	}
}
