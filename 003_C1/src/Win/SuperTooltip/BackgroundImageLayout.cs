namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// How the background image of a C1SuperLabel is laid out.
	/// </summary>
	public enum BackgroundImageLayout
	{
		/// <summary>At the top left, at its own size.</summary>
		None,
		/// <summary>Tiled over the label.</summary>
		Tile,
		/// <summary>Centered, at its own size.</summary>
		Center,
		/// <summary>Stretched over the label.</summary>
		Stretch,
		/// <summary>Enlarged within the label, keeping its proportions.</summary>
		Zoom,
		/// <summary>The edges are tiled and the middle is stretched.</summary>
		TileStretch
	}
}
