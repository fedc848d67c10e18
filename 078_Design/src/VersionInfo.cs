/*
 * Stamps the assembly with an informational version string and exposes a build version as an
 * internal constant.
 */
[assembly: System.Reflection.AssemblyInformationalVersionAttribute("4.5.20203.727_4.7.2")]
#pragma warning disable 1591 // disable warning for inner class member XML comments

internal class VersionInfo
{
    internal const string Version = @"20203.727";

}

#pragma warning restore 1591
