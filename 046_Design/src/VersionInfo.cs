/// <summary>
/// Shared version constant for the design-time assemblies of this theme set.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// The version used for all C1.WPF.Theming.Office2007.4.5.2.DesignTools assemblies in current build.
    /// </summary>
    internal const string Version = "20203.727";
}
