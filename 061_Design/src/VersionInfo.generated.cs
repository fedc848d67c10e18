/// <summary>
/// Holds the assembly's version string as a compile-time constant for internal use.
/// </summary>
class VersionInfo
{
    internal const string Version = "20203.727";
}
