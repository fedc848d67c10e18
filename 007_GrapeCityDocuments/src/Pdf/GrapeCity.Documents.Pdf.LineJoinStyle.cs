namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Order gives Miter 0, Round 1 and Bevel 2, the PDF line join codes.
	/// </summary>
	internal enum LineJoinStyle
	{
		/// <summary>
		/// Extend outer edges
		/// </summary>
		Miter,

		/// <summary>
		/// Round joint
		/// </summary>
		Round,

		/// <summary>
		/// Bevel line ends
		/// </summary>
		Bevel,
	}
}
