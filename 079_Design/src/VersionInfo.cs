using System;

/// <summary>
/// Provides version information such as version number and copyright
/// that is shared by our packages and controls.
/// </summary>
internal class VersionInfo
{
    // version number shared by all our WPF and Silverlight packages and controls.
    internal const string Version = "20203.727";
}
