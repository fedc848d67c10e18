namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Order gives Butt 0, Round 1 and ProjectingSquare 2, the PDF line cap codes.
  /// </summary>
  internal enum LineCapStyle
	{
		/// <summary>
		/// Line ends abruptly
		/// </summary>
		Butt,

		/// <summary>
		/// Round cap
		/// </summary>
		Round,

		/// <summary>
		/// Rectangle outside of line by width/2
		/// </summary>
		ProjectingSquare,
	}
}
