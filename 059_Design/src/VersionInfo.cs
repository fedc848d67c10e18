/// <summary>
/// Holds the version text as an internal compile-time constant.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// Being const, this value is compiled into any code that reads it.
    /// </summary>
    internal const string Version = "20203.727";
}
