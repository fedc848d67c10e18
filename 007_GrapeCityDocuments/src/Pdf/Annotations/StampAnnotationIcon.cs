namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// The standard rubber stamp names (the Name entry of a stamp annotation).
	/// </summary>
	internal enum StampAnnotationIcon
	{
		Approved,
		Experimental,
		NotApproved,
		AsIs,
		Expired,
		NotForPublicRelease,
		Confidential,
		Final,
		Sold,
		Departmental,
		ForComment,
		TopSecret,
		Draft,
		ForPublicRelease,
	}
}
