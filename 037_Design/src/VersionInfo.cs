using System;

/// <summary>
/// Provides version information.
/// </summary>
internal class VersionInfo
{
    /// <summary>
    /// Version string kept as a constant here for the design assembly.
    /// </summary>
    internal const string Version = "20203.727";
    
}
