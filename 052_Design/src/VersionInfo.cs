/// <summary>
/// Holds a version string as an internal compile-time constant; the constructor does nothing.
/// </summary>
internal class VersionInfo {
    internal const string Version = "20203.727";
    public VersionInfo() {
    }
}
