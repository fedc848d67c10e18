/*
 * Holds a version string as a constant visible only within this assembly.
 */
using System;

internal class VersionInfo
{
    internal const string Version = "20203.727";

}
