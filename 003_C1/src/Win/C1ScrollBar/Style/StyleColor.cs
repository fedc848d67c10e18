namespace C1.Win.C1ScrollBar.Style
{
	/// <summary>
	/// Names the colors of a ScrollBarStyle.
	/// </summary>
	public enum StyleColor
	{
		/// <summary>No entry; index 0 is never matched by name.</summary>
		None,
		/// <summary>ArrowGlyphNormal.</summary>
		ArrowGlyphNormal,
		/// <summary>ArrowGlyphHot.</summary>
		ArrowGlyphHot,
		/// <summary>ArrowGlyphPressed.</summary>
		ArrowGlyphPressed,
		/// <summary>ArrowGlyphDisabled.</summary>
		ArrowGlyphDisabled,
		/// <summary>ArrowGlyphHover.</summary>
		ArrowGlyphHover,
		/// <summary>ButtonBorderNormal.</summary>
		ButtonBorderNormal,
		/// <summary>ButtonBorderHot.</summary>
		ButtonBorderHot,
		/// <summary>ButtonBorderPressed.</summary>
		ButtonBorderPressed,
		/// <summary>ButtonBorderDisabled.</summary>
		ButtonBorderDisabled,
		/// <summary>ButtonBorderHover.</summary>
		ButtonBorderHover,
		/// <summary>ButtonCornerNormal.</summary>
		ButtonCornerNormal,
		/// <summary>ButtonCornerHot.</summary>
		ButtonCornerHot,
		/// <summary>ButtonCornerPressed.</summary>
		ButtonCornerPressed,
		/// <summary>ButtonCornerDisabled.</summary>
		ButtonCornerDisabled,
		/// <summary>ButtonCornerHover.</summary>
		ButtonCornerHover,
		/// <summary>ThumbBorderNormal.</summary>
		ThumbBorderNormal,
		/// <summary>ThumbBorderHot.</summary>
		ThumbBorderHot,
		/// <summary>ThumbBorderPressed.</summary>
		ThumbBorderPressed,
		/// <summary>ThumbBorderHover.</summary>
		ThumbBorderHover,
		/// <summary>ThumbCornerNormal.</summary>
		ThumbCornerNormal,
		/// <summary>ThumbCornerHot.</summary>
		ThumbCornerHot,
		/// <summary>ThumbCornerPressed.</summary>
		ThumbCornerPressed,
		/// <summary>ThumbCornerHover.</summary>
		ThumbCornerHover,
		/// <summary>ThumbGripNormal.</summary>
		ThumbGripNormal,
		/// <summary>ThumbGripHot.</summary>
		ThumbGripHot,
		/// <summary>ThumbGripPressed.</summary>
		ThumbGripPressed,
		/// <summary>ThumbGripHover.</summary>
		ThumbGripHover,
	}
}
