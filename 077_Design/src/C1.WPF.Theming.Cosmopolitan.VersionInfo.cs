/// <summary>
/// Holds the assembly's version as a compile-time constant, visible only inside the assembly.
/// </summary>
internal class VersionInfo
{
	internal const string Version = "20203.727";
}
