// Stand-in for C1.Web.Mvc's assembly attributes: the control assemblies see its internal members.
using System.Runtime.CompilerServices;

// The control assemblies override the grid's internal members.
[assembly: InternalsVisibleTo("C1.Web.Mvc.TransposedGrid")]
[assembly: InternalsVisibleTo("C1.Web.Mvc.TransposedMultiRow")]
