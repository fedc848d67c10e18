/// <summary>
/// Holds the version string as a constant visible only within this assembly.
/// </summary>
internal class VersionInfo
{
        internal const string Version = "20203.727";
}
