// Stand-in for C1.Web.Mvc.Fluent's ScriptsBuilder: writes the client script resources that the registered controls need, each once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using C1.Web.Mvc.WebResources;

namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// Registers the client scripts of the owner types: writing it into a view writes each script
    /// resource they need once, those of base types and named types first.
    /// </summary>
    public class ScriptsBuilder : IHtmlString
    {
        private readonly List<Type> _ownerTypes = new List<Type>();

        /// <summary>
        /// Gets the types whose scripts are registered.
        /// </summary>
        public List<Type> OwnerTypes
        {
            get { return _ownerTypes; }
        }

        /// <summary>
        /// Gets the names of the script resources, in order.
        /// </summary>
        internal IList<string> GetScriptNames()
        {
            var names = new List<string>();
            var visited = new HashSet<Type>();
            foreach (var type in OwnerTypes)
            {
                Collect(type, names, visited);
            }
            return names;
        }

        private static void Collect(Type type, List<string> names, HashSet<Type> visited)
        {
            if (type == null || type == typeof(object) || !visited.Add(type))
            {
                return;
            }
            Collect(type.BaseType, names, visited);
            foreach (var scripts in type.GetCustomAttributes<ScriptsAttribute>(false))
            {
                foreach (var owner in scripts.Types)
                {
                    Collect(owner, names, visited);
                }
                names.AddRange(scripts.Names.Where(n => !names.Contains(n)));
            }
        }

        /// <summary>
        /// Writes a script element of each resource that a loaded assembly embeds.
        /// </summary>
        public string ToHtmlString()
        {
            var html = new StringBuilder();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
            foreach (var name in GetScriptNames())
            {
                var assembly = assemblies.FirstOrDefault(a => a.GetManifestResourceInfo(name) != null);
                if (assembly == null)
                {
                    continue;
                }
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                {
                    html.Append("<script>/* ").Append(name).Append(" */\n").Append(reader.ReadToEnd()).Append("</script>\n");
                }
            }
            return html.ToString();
        }
    }
}
