using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// The beta of this 2020 build ended on this day: the grid row detail refuses to start (CONVENTIONS).
[assembly: C1BetaEndSpecification(2020, 12, 31)]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Tests")]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Design.Server")]
