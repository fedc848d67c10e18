// Stand-in for C1.Web.Mvc.WebResources' StylesAttribute: names the types whose styles a type needs.
using System;

namespace C1.Web.Mvc.WebResources
{
    /// <summary>
    /// Names the types whose styles a type needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class StylesAttribute : Attribute
    {
        /// <summary>
        /// Needs the styles of the types.
        /// </summary>
        public StylesAttribute(params Type[] types)
        {
            Types = types;
        }

        /// <summary>
        /// Gets the types whose styles are needed.
        /// </summary>
        public Type[] Types { get; private set; }
    }
}
