using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Markup;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("C1.WPF.Theming.C1Blue.4.5.2.DesignTools")]
[assembly: AssemblyDescription("Theming.C1Blue for Visual Studio WPF Designer")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Components Ltd.")]
[assembly: AssemblyProduct("C1.WPF.Theming.C1Blue.4.5.2.DesignTools")]
[assembly: AssemblyCopyright("Example Components Ltd.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("4.5." + VersionInfo.Version)]
[assembly: AssemblyFileVersion(VersionInfo.Version + ".0")]
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]
