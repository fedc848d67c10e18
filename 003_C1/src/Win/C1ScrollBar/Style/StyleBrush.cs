namespace C1.Win.C1ScrollBar.Style
{
	/// <summary>
	/// Names the brushes of a ScrollBarStyle; H and V are the horizontal and vertical scrollbar.
	/// </summary>
	public enum StyleBrush
	{
		/// <summary>No entry; index 0 is never matched by name.</summary>
		None,
		/// <summary>HBackground.</summary>
		HBackground,
		/// <summary>VBackground.</summary>
		VBackground,
		/// <summary>HMarginInner.</summary>
		HMarginInner,
		/// <summary>VMarginInner.</summary>
		VMarginInner,
		/// <summary>HButtonNormal.</summary>
		HButtonNormal,
		/// <summary>VButtonNormal.</summary>
		VButtonNormal,
		/// <summary>HButtonHot.</summary>
		HButtonHot,
		/// <summary>VButtonHot.</summary>
		VButtonHot,
		/// <summary>HButtonPressed.</summary>
		HButtonPressed,
		/// <summary>VButtonPressed.</summary>
		VButtonPressed,
		/// <summary>HButtonDisabled.</summary>
		HButtonDisabled,
		/// <summary>VButtonDisabled.</summary>
		VButtonDisabled,
		/// <summary>HButtonHover.</summary>
		HButtonHover,
		/// <summary>VButtonHover.</summary>
		VButtonHover,
		/// <summary>HTrackNormal.</summary>
		HTrackNormal,
		/// <summary>VTrackNormal.</summary>
		VTrackNormal,
		/// <summary>HTrackHot.</summary>
		HTrackHot,
		/// <summary>VTrackHot.</summary>
		VTrackHot,
		/// <summary>HTrackPressed.</summary>
		HTrackPressed,
		/// <summary>VTrackPressed.</summary>
		VTrackPressed,
		/// <summary>HTrackDisabled.</summary>
		HTrackDisabled,
		/// <summary>VTrackDisabled.</summary>
		VTrackDisabled,
		/// <summary>HTrackHover.</summary>
		HTrackHover,
		/// <summary>VTrackHover.</summary>
		VTrackHover,
		/// <summary>HThumbNormal.</summary>
		HThumbNormal,
		/// <summary>VThumbNormal.</summary>
		VThumbNormal,
		/// <summary>HThumbHot.</summary>
		HThumbHot,
		/// <summary>VThumbHot.</summary>
		VThumbHot,
		/// <summary>HThumbPressed.</summary>
		HThumbPressed,
		/// <summary>VThumbPressed.</summary>
		VThumbPressed,
		/// <summary>HThumbHover.</summary>
		HThumbHover,
		/// <summary>VThumbHover.</summary>
		VThumbHover,
	}
}
