using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Snippets
{
    /// <summary>
    /// Collects the markup of the components and what they need, and writes them: the markup into the view,
    /// the namespaces and tag helpers into Web.config or _ViewImports, the styles and scripts into the layout,
    /// the packages into packages.config and the project, the licenses into licenses.licx.
    /// </summary>
    internal class ViewSnippet : IViewSnippets
    {
        readonly List<CustomComponentHtmlSnippet> _components = new List<CustomComponentHtmlSnippet>();
        readonly List<string> _imports = new List<string>();
        readonly List<string> _tags = new List<string>();
        readonly List<string> _scripts = new List<string>();
        readonly List<string> _packages = new List<string>();
        readonly List<string> _licenses = new List<string>();

        public void AddComponent(string component)
        {
            AddComponent(new CustomComponentHtmlSnippet(component, component.TrimStart().StartsWith("<", StringComparison.Ordinal)));
        }

        public void AddComponent(CustomComponentHtmlSnippet component)
        {
            _components.Add(component);
        }

        public void AddImports(IEnumerable<string> namespaces)
        {
            AddNew(_imports, namespaces);
        }

        public void AddTags(IEnumerable<string> assemblies)
        {
            AddNew(_tags, assemblies);
        }

        public void AddScripts(IEnumerable<string> scripts)
        {
            AddNew(_scripts, scripts);
        }

        public void AddPackages(IEnumerable<string> packages)
        {
            AddNew(_packages, packages);
        }

        public void AddLicenses(IEnumerable<string> assemblies)
        {
            AddNew(_licenses, assemblies);
        }

        private static void AddNew(List<string> list, IEnumerable<string> values)
        {
            list.AddRange(values.Where(v => !list.Contains(v)));
        }

        public void Apply(IServiceProvider serviceProvider)
        {
            var project = (MvcProject)serviceProvider.GetService(typeof(IMvcProject));
            ViewEditor.AddContent(serviceProvider, string.Join(Environment.NewLine, _components.Select(c => c.Html)));
            if (_imports.Count > 0)
            {
                ViewEditor.AddImports(serviceProvider, _imports);
            }

            if (_components.Any(c => c.IsTag) && _tags.Count > 0)
            {
                ViewEditor.AddImportTags(serviceProvider, _tags);
            }

            if (_scripts.Count > 0)
            {
                ViewEditor.AddWebResources(serviceProvider, _scripts);
            }

            if (_packages.Count > 0)
            {
                FileEditor.AddPackages(serviceProvider, _packages);
            }

            if (_licenses.Count > 0 && !project.IsAspNetCore)
            {
                LicenseEditor.AddLicenseslicx(serviceProvider, _licenses);
                // The project file names licenses.licx once.
                if (File.ReadAllText(project.ProjectFile).IndexOf("licenses.licx", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    ProjectFileEditor.AddLicenselicxFile(project, Path.Combine(project.IsCs ? "Properties" : string.Empty, "licenses.licx"));
                }
            }

            if (_packages.Count > 0)
            {
                ProjectFileEditor.AddReferenceAssembly(serviceProvider, _packages);
            }
        }
    }
}
