using System;
using System.Collections.Generic;
using System.Linq;
using C1.Scaffolder.Extensions;
using C1.Scaffolder.Scaffolders;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Snippets
{
    /// <summary>
    /// Collects what the components need in the controller's file and writes it there.
    /// </summary>
    internal class ControllerSnippet : IControllerSnippets
    {
        readonly ScaffolderDescriptor _descriptor;
        readonly List<string> _usings = new List<string>();

        public ControllerSnippet(ScaffolderDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        public void AddUsings(IEnumerable<string> namespaces)
        {
            _usings.AddRange(namespaces.Where(n => !_usings.Contains(n)));
        }

        /// <summary>
        /// Adds the missing using (or Imports) lines after the file's last one.
        /// </summary>
        public void Apply(IServiceProvider serviceProvider)
        {
            var item = _descriptor.ControllerItem;
            if (item == null || _usings.Count == 0)
            {
                return;
            }

            var isCs = item.Project.IsCs;
            var prefix = isCs ? "using " : "Imports ";
            var lines = FileEditor.ReadLines(item.Source.GetAllText()).ToList();
            var missing = _usings.Select(u => prefix + u + (isCs ? ";" : string.Empty)).Where(u => !lines.Any(l => l.Trim() == u)).ToList();
            if (missing.Count == 0)
            {
                return;
            }

            lines.InsertRange(lines.FindLastIndex(l => l.TrimStart().StartsWith(prefix, StringComparison.Ordinal)) + 1, missing);
            item.Source.ReplaceAllText(string.Join(Environment.NewLine, lines));
        }
    }
}
