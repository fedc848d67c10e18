/// <summary>
/// Holds the version string as an internal compile-time constant.
/// </summary>
internal class VersionInfo
{
#pragma warning disable 436
    internal const string Version = "20203.727";
#pragma warning restore 436
}
