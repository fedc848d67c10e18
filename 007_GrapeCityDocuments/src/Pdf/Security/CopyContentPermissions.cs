namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// Two-state setting that enables or disables copying of content.
	/// </summary>
	internal enum CopyContentPermissions
	{
		Enabled,
		Disabled
	}
}
