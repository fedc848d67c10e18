/// <summary>
/// Holds the build number used in the assembly and file version strings.
/// </summary>
internal class VersionInfo
{
	internal const string Version = "20203.727";
}
