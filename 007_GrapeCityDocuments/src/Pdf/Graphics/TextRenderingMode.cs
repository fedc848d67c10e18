namespace GrapeCity.Documents.Pdf.Graphics
{
	/// <summary>
	/// Text rendering modes 0 to 7 of the Tr operator.
	/// </summary>
	internal enum TextRenderingMode
	{
		Fill = 0,
		Stroke = 1,
		FillStroke = 2,
		Invisible = 3,
		FillClip = 4,
		StrokeClip = 5,
		FillStrokeClip = 6,
		Clip = 7,
	}
}
