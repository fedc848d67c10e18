using C1.Web.Mvc.WebResources;

// The scripts that Scripts().TransposedGrid() registers.
[assembly: AssemblyScripts(typeof(C1.Web.Mvc.TransposedGrid.WebResources.Definitions.All))]
