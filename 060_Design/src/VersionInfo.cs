/// <summary>
/// Holds the assembly's version string as an internal compile-time constant.
/// </summary>
internal class VersionInfo {
    internal const string Version = "20203.727";
}
