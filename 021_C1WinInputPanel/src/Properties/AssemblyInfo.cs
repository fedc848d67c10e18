using System.Reflection;
using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// Title, description, product and version come from C1.Util.Licensing's AssemblyNames and VersionConst.
[assembly: AssemblyTitle(AssemblyNames.Title)]
[assembly: AssemblyDescription(AssemblyNames.Desc)]
[assembly: AssemblyProduct(AssemblyNames.Desc)]
[assembly: AssemblyVersion(VersionConst.VerString)]

// The beta of this 2020 build ended on this day: the grid row detail refuses to start (CONVENTIONS).
[assembly: C1BetaEndSpecification(2020, 12, 31)]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Tests")]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Design.Server")]
