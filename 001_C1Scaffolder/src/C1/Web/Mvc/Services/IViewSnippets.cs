using System.Collections.Generic;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// Collects what a control needs beside its markup: namespaces, tag helpers, scripts, packages and licenses.
    /// </summary>
    internal interface IViewSnippets
    {
        void AddImports(IEnumerable<string> namespaces);

        void AddTags(IEnumerable<string> assemblies);

        void AddScripts(IEnumerable<string> scripts);

        void AddPackages(IEnumerable<string> packages);

        void AddLicenses(IEnumerable<string> assemblies);
    }
}
