/// <summary>
/// Holds a version constant equal to the assembly version's last two parts.
/// </summary>
internal class VersionInfo
{
    internal const string Version = "20203.727";
}
