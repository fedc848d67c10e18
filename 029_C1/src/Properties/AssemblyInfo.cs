using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("C1.WPF.Chart.Tests")]
[assembly: InternalsVisibleTo("Examples.Net")]
