// Stand-in for C1.Web.Mvc.WebResources' Definitions: the base controls' client resources (the grid's script).
using C1.Web.Mvc.Grid.WebResources;

namespace C1.Web.Mvc.WebResources
{
    /// <summary>
    /// The client resources of the base controls.
    /// </summary>
    public abstract class Definitions
    {
        /// <summary>
        /// The grid's client script, which the grid controls build on.
        /// </summary>
        [Scripts(GridWebResourcesHelper.Grid)]
        public abstract class Grid
        {
        }
    }
}
