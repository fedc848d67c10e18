/*
 * Holds a version string constant visible only inside its assembly.
 */
using System;

internal class VersionInfo
{
    internal const string Version = "20203.727";
}
