using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GrapeCity.Enterprise.Data.DataSource.SqlServer.Tests")]
