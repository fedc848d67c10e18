/// <summary>
/// The class to provide version of the library.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// Kept as a compile-time constant, so callers in other assemblies get this value copied in
    /// when they are built.
    /// </summary>
    internal const string Version = "20203.727";
}
