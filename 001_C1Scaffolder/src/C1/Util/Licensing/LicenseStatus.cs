namespace C1.Util.Licensing
{
	/// <summary>
	/// The outcome of a licence validation.
	/// </summary>
	internal enum LicenseStatus
	{
		Unlicensed,
		Valid,
		Expired
	}
}
