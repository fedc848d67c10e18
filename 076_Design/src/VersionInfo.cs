/// <summary>
/// Supplies the version string the assembly version attributes are built from.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// The attributes append ".0", giving "20203.727.0" for the assembly and file versions.
    /// </summary>
    internal const string Version = "20203.727";
}
