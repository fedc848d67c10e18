namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Annotation flags (the F entry), bit values as in the PDF specification.
	/// </summary>
	[System.Flags]
	internal enum AnnotationFlags
	{
		None = 0,
		Invisible = 1,
		Hidden = 2,
		Print = 4,
		NoZoom = 8,
		NoRotate = 16,
		NoView = 32,
		ReadOnly = 64,
		Locked = 128,
		ToggleNoView = 256,
		LockedContents = 512,
	}
}
