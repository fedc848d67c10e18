using C1.Web.Mvc.Fluent;
using C1.Web.Mvc.TransposedGrid.WebResources;

namespace C1.Web.Mvc.TransposedGrid.Fluent
{
    /// <summary>
    /// Extension method for <see cref="ScriptsBuilder"/>.
    /// </summary>
    public static class ScriptsBuilderExtension
    {
        /// <summary>
        /// Configures the Scripts to include the resources required by Wijmo TransposedGrid widget.
        /// </summary>
        /// <param name="scriptsBuilder">The builder to configure.</param>
        /// <returns>Current builder.</returns>
        public static ScriptsBuilder TransposedGrid(this ScriptsBuilder scriptsBuilder)
        {
            // Adds every type in this assembly that carries AssemblyScriptsAttribute, so a page
            // calling this gets all the grid's client scripts. The Lazy makes the assembly scan
            // happen only once.
            scriptsBuilder.OwnerTypes.AddRange(TransposedGridWebResourcesHelper.AllScriptOwnerTypes.Value);
            return scriptsBuilder;
        }
    }
}
