using System.Reflection;
using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// Title, description, product and version come from C1.Util.Licensing's AssemblyNames and VersionConst.
[assembly: AssemblyTitle(AssemblyNames.Title)]
[assembly: AssemblyDescription(AssemblyNames.Desc)]
[assembly: AssemblyProduct(AssemblyNames.Desc)]
[assembly: AssemblyVersion(VersionConst.VerString)]

// The example and the tests do the host's part with the aspects and serializers, which are internal.
[assembly: InternalsVisibleTo("Examples")]
[assembly: InternalsVisibleTo("C1.Win.Design.Client.Tests")]
[assembly: InternalsVisibleTo("C1.Win.Design.Server.Tests")]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Design.Server.Tests")]
