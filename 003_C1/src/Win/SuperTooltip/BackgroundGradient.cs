namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// The gradient painted behind a tooltip.
	/// </summary>
	public enum BackgroundGradient
	{
		/// <summary>No gradient; the background color is used.</summary>
		None,
		/// <summary>The gradient that matches the current Windows color scheme.</summary>
		Automatic,
		/// <summary>A blue gradient.</summary>
		Blue,
		/// <summary>A silver gradient.</summary>
		Silver,
		/// <summary>An olive gradient.</summary>
		Olive,
		/// <summary>A gold gradient.</summary>
		Gold,
		/// <summary>A Vista style gradient.</summary>
		Vista
	}
}
