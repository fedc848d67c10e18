namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies what a glyph in a node cell shows.
	/// </summary>
	public enum GlyphType
	{
		/// <summary>The node's image.</summary>
		Image
	}
}
