using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("C1.Win.FlexGrid.Design.Server.Tests")]
