/// <summary>
/// Holds a version string as a compile-time constant for internal use.
/// </summary>
internal class VersionInfo
{
    internal const string Version = "20203.727";
}
