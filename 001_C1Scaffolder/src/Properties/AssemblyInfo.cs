using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("C1.Scaffolder")]
[assembly: AssemblyVersion("4.5.20203.296")]
[assembly: InternalsVisibleTo("C1.Scaffolder.Tests")]
[assembly: InternalsVisibleTo("Examples")]
