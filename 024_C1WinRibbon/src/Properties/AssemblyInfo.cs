using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("C1.Win.Ribbon.Tests")]
