using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("ExpressionLight Design Tools")]
[assembly: AssemblyDescription("Enhances the design-time experience of the ExpressionLight theme for C1 WPF controls.")]
[assembly: AssemblyProduct("VelteNor WPF assemblies for .NET 4.5.2")]
[assembly: CLSCompliant(true)]
[assembly: ComVisible(false)]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly: AssemblyVersion(VersionInfo.Version + ".0")]
[assembly: AssemblyFileVersion(VersionInfo.Version + ".0")]
[assembly: AssemblyInformationalVersion(VersionInfo.Version)]
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]
