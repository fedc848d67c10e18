/*
 * Holds the product version string as a compile-time constant for internal use.
 */
using System;
using System.Resources;
using System.Windows;

internal class VersionInfo
{   
    internal const string Version = "20203.727";
}
