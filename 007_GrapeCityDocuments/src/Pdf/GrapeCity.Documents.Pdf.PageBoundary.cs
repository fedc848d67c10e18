namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// These boxes are for display, export, no-view, and print use cases. When present, these boxes shall be used as described in 14.11.2, "Page boundaries." The CropBox
	/// and MediaBox are always inheritable attributes, but the using applications may or may not inherit the values of MediaBox.
	/// </summary>
	internal enum PageBoundary
	{
		/// <summary>
		/// CropBox is 0, so a default-initialised PageBoundary selects the CropBox.
		/// </summary>
		CropBox,
		MediaBox,
		BleedBox,
		TrimBox,
		ArtBox
	}
}
