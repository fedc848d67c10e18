using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("C1.Win.InputPanel.Design.Server.Tests")]
