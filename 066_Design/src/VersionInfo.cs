/// <summary>
/// Holds the version string as a compile-time constant.
/// </summary>
internal class VersionInfo
{
    internal const string Version = "20203.727";
}
