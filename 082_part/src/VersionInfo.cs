/// <summary>
/// Holds the version string as a compile-time constant visible only within this assembly.
/// </summary>
class VersionInfo
    {
        internal const string Version = "20203.727";
    }
