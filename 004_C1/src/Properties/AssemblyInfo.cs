using System.Runtime.CompilerServices;

// The example and the tests do the host's part with the aspects and serializers, which are internal.
[assembly: InternalsVisibleTo("Examples")]
[assembly: InternalsVisibleTo("C1.Win.Design.Client.Tests")]
[assembly: InternalsVisibleTo("C1.Win.Design.Server.Tests")]
[assembly: InternalsVisibleTo("C1.Win.InputPanel.Design.Server.Tests")]
