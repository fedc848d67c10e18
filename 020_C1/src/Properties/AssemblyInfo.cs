using System.Reflection;
using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// The version comes from C1.Util.Licensing's VersionConst; no AssemblyNames gives this assembly a title or product.
[assembly: AssemblyVersion(VersionConst.VerString)]

// The beta of this 2020 build ended on this day: the controls that check it refuse to start (CONVENTIONS).
[assembly: C1BetaEndSpecification(2020, 12, 31)]
[assembly: InternalsVisibleTo("C1.Win.Input.Tests")]
