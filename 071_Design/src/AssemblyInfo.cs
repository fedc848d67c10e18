using System;
using System.Reflection;
using System.Runtime.InteropServices;


[assembly: AssemblyTitle("Themes for Office 2010")]
[assembly: AssemblyDescription("Themes for Office 2010")]
[assembly: AssemblyTrademark("")]


[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]

[assembly: AssemblyVersion("4.5.20203.727")]
[assembly: AssemblyFileVersion("4.5.20203.727")]
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]
