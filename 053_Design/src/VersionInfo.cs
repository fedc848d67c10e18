#pragma warning disable 1591
// ReSharper disable UnusedMember.Global

/// <summary>
/// Contains the version number of this release.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// Gets the version string.
    /// </summary>
    internal const string Version = "20203.727";
}
