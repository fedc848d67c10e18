using C1.Web.Mvc.WebResources;

// The scripts that Scripts().TransposedMultiRow() registers.
[assembly: AssemblyScripts(typeof(C1.Web.Mvc.TransposedMultiRow.WebResources.Definitions.All))]
