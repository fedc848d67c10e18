namespace C1.Win.C1ScrollBar.Style
{
	/// <summary>
	/// Names the integer constants of a ScrollBarStyle (sizes, margins, intervals).
	/// </summary>
	public enum StyleConst
	{
		/// <summary>No entry; index 0 is never matched by name.</summary>
		None,
		/// <summary>ButtonSize.</summary>
		ButtonSize,
		/// <summary>MinThumbSize.</summary>
		MinThumbSize,
		/// <summary>ThumbPaddingAlong.</summary>
		ThumbPaddingAlong,
		/// <summary>ThumbPaddingAside.</summary>
		ThumbPaddingAside,
		/// <summary>MarginAlong.</summary>
		MarginAlong,
		/// <summary>MarginInner.</summary>
		MarginInner,
		/// <summary>MarginOuter.</summary>
		MarginOuter,
		/// <summary>ArrowScrollInterval.</summary>
		ArrowScrollInterval,
		/// <summary>TrackScrollInterval.</summary>
		TrackScrollInterval,
		/// <summary>FirstScrollDelay.</summary>
		FirstScrollDelay,
		/// <summary>AnimationDuration.</summary>
		AnimationDuration,
	}
}
