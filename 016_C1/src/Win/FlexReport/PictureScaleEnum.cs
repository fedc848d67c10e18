namespace C1.Win.FlexReport
{
	/// <summary>
	/// How a field's picture is sized into the field.
	/// </summary>
	public enum PictureScaleEnum
	{
		/// <summary>At its own size, clipped to the field.</summary>
		Clip,
		/// <summary>Stretched to fill the field.</summary>
		Stretch,
		/// <summary>Scaled to fit the field, keeping its aspect ratio.</summary>
		Scale
	}
}
