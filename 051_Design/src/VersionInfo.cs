/// <summary>
/// Holds the product version as an internal string constant for this assembly.
/// </summary>
internal class VersionInfo
{
    internal const string Version = "20203.727";
}
