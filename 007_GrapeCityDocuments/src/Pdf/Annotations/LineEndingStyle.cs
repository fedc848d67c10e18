namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Line ending styles of line, polyline and free text annotations (the LE entry), named as in the PDF specification.
	/// </summary>
	internal enum LineEndingStyle
	{
		None,
		Square,
		Circle,
		Diamond,
		OpenArrow,
		ClosedArrow,
		Butt,
		ROpenArrow,
		RClosedArrow,
		Slash,
	}
}
