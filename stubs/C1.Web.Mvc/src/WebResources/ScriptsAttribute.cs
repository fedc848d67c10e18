// Stand-in for C1.Web.Mvc.WebResources' ScriptsAttribute: names the client scripts a type needs.
using System;

namespace C1.Web.Mvc.WebResources
{
    /// <summary>
    /// Names the client scripts a type needs: embedded script resources by name, and other types
    /// whose scripts come first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ScriptsAttribute : Attribute
    {
        /// <summary>
        /// Needs the scripts of the types.
        /// </summary>
        public ScriptsAttribute(params Type[] types)
        {
            Types = types;
            Names = new string[0];
        }

        /// <summary>
        /// Needs the script resources of the names.
        /// </summary>
        public ScriptsAttribute(params string[] names)
        {
            Types = new Type[0];
            Names = names;
        }

        /// <summary>
        /// Gets the types whose scripts are needed.
        /// </summary>
        public Type[] Types { get; private set; }

        /// <summary>
        /// Gets the names of the script resources.
        /// </summary>
        public string[] Names { get; private set; }
    }
}
