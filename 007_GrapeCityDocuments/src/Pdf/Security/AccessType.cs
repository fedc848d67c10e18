namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// Result of a password check: invalid, user-level access or owner-level access.
	/// </summary>
	internal enum AccessType
	{
		InvalidPassword,
		User,
		Owner
	}
}
