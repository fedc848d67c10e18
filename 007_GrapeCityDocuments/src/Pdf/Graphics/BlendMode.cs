namespace GrapeCity.Documents.Pdf.Graphics
{
	/// <summary>
	/// Blend modes of the graphics state (the BM entry), named as in the PDF specification.
	/// </summary>
	internal enum BlendMode
	{
		Normal,
		Compatible,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity,
	}
}
