/// <summary>
/// Holds one internal string constant named Version, readable within the assembly.
/// </summary>
internal class VersionInfo
{
    internal const string Version = "20203.727";
}
