using System.Reflection;
using C1.Util.Licensing;

// Title, description, product and version come from C1.Util.Licensing's AssemblyNames and VersionConst.
[assembly: AssemblyTitle(AssemblyNames.Title)]
[assembly: AssemblyDescription(AssemblyNames.Desc)]
[assembly: AssemblyProduct(AssemblyNames.Desc)]
[assembly: AssemblyVersion(VersionConst.VerString)]
