namespace C1.Win.C1ScrollBar.Style
{
	/// <summary>
	/// Names the glyph images of a ScrollBarStyle.
	/// </summary>
	public enum StyleGlyph
	{
		/// <summary>No entry; index 0 is never matched by name.</summary>
		None,
		/// <summary>ArrowLeft.</summary>
		ArrowLeft,
		/// <summary>ArrowRight.</summary>
		ArrowRight,
		/// <summary>ArrowUp.</summary>
		ArrowUp,
		/// <summary>ArrowDown.</summary>
		ArrowDown,
		/// <summary>HThumbGrip.</summary>
		HThumbGrip,
		/// <summary>VThumbGrip.</summary>
		VThumbGrip,
	}
}
