using System.Reflection;
using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// Title, description, product and version come from C1.Util.Licensing's AssemblyNames and VersionConst.
[assembly: AssemblyTitle(AssemblyNames.Title)]
[assembly: AssemblyDescription(AssemblyNames.Desc)]
[assembly: AssemblyProduct(AssemblyNames.Desc)]
[assembly: AssemblyVersion(VersionConst.VerString)]

// C1.Win is the base of the WinForms control assemblies: they use its internal shared layer
// (licensing runtime, theme proxy and brushes, localization), and its tests reach behind the checks.
[assembly: InternalsVisibleTo("C1.Win.Tests")]
[assembly: InternalsVisibleTo("C1.Win.ExpressionEditor.5")]
[assembly: InternalsVisibleTo("C1.Win.FlexGrid")]
[assembly: InternalsVisibleTo("C1.Win.FlexReport")]
[assembly: InternalsVisibleTo("C1.Win.FlexReport.CustomFields")]
[assembly: InternalsVisibleTo("C1.Win.FlexViewer")]
[assembly: InternalsVisibleTo("C1.Win.Chart")]
[assembly: InternalsVisibleTo("C1.Win.Input")]
[assembly: InternalsVisibleTo("C1.Win.InputPanel")]
[assembly: InternalsVisibleTo("C1.Win.Map")]
[assembly: InternalsVisibleTo("C1.Win.Ribbon")]
[assembly: InternalsVisibleTo("C1.Win.RulesManager")]
[assembly: InternalsVisibleTo("C1.Win.Themes")]
[assembly: InternalsVisibleTo("C1.Win.TreeView")]
