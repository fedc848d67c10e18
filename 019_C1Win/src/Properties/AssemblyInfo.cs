using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("C1.Win.FlexViewer.Tests")]
[assembly: InternalsVisibleTo("Examples")]
