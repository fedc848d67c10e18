namespace C1.Framework
{
	/// <summary>
	/// Alignment of content or children along one axis.
	/// </summary>
	public enum Alignment
	{
		/// <summary>At the start (left, or top).</summary>
		Near,
		/// <summary>In the middle.</summary>
		Center,
		/// <summary>At the end (right, or bottom).</summary>
		Far,
		/// <summary>Stretched over the whole space; text is justified.</summary>
		Spread,
		/// <summary>The same as <see cref="Spread"/>.</summary>
		Stretch = Spread,
		/// <summary>At the start, for every line.</summary>
		Near_All,
		/// <summary>Not set; laid out as <see cref="Near"/>.</summary>
		None,
		/// <summary>The same as <see cref="None"/>.</summary>
		NotSet = None
	}
}
