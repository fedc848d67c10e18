using System.Runtime.CompilerServices;

// The control assemblies override the grid's internal members.
[assembly: InternalsVisibleTo("C1.Web.Mvc.TransposedGrid")]
[assembly: InternalsVisibleTo("C1.Web.Mvc.TransposedMultiRow")]
