using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// The beta of this 2020 build ended on this day: the grid refuses to start (CONVENTIONS).
[assembly: C1BetaEndSpecification(2020, 12, 31)]
[assembly: InternalsVisibleTo("C1.Win.FlexGrid.Tests")]
[assembly: InternalsVisibleTo("C1.Win.FlexGrid.Design.Server")]
[assembly: InternalsVisibleTo("C1.Win.FlexGrid.Design.Server.Tests")]
