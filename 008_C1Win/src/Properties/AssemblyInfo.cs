using System.Runtime.CompilerServices;
using C1.Util.Licensing;

// The beta of this 2020 build ends with the year: the editor's and the panel's licence check refuses after it.
[assembly: C1BetaEndSpecification(2020, 12, 31)]
[assembly: InternalsVisibleTo("C1.Win.ExpressionEditor.Tests")]
[assembly: InternalsVisibleTo("C1.Win.FlexGrid.Tests")]
