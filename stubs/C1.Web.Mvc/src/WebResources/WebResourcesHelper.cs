// Stand-in for C1.Web.Mvc.WebResources' WebResourcesHelper: finds an assembly's script owner types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace C1.Web.Mvc.WebResources
{
    /// <summary>
    /// Finds the resource owner types of an assembly.
    /// </summary>
    internal static class WebResourcesHelper
    {
        /// <summary>
        /// Gets the types named by the assembly's <see cref="AssemblyScriptsAttribute"/>s.
        /// </summary>
        public static IEnumerable<Type> GetAssemblyResTypes<TAttribute>(Assembly assembly) where TAttribute : AssemblyScriptsAttribute
        {
            return assembly.GetCustomAttributes<TAttribute>().SelectMany(a => a.Types).ToList();
        }
    }
}
