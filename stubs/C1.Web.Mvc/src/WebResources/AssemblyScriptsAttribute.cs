// Stand-in for C1.Web.Mvc.WebResources' AssemblyScriptsAttribute: names an assembly's script owner types.
using System;

namespace C1.Web.Mvc.WebResources
{
    /// <summary>
    /// Names the types of an assembly whose scripts a page registers for the assembly's controls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class AssemblyScriptsAttribute : Attribute
    {
        /// <summary>
        /// Registers the scripts of the types.
        /// </summary>
        public AssemblyScriptsAttribute(params Type[] types)
        {
            Types = types;
        }

        /// <summary>
        /// Gets the types whose scripts are registered.
        /// </summary>
        public Type[] Types { get; private set; }
    }
}
