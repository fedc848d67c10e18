// Stand-in for C1.Web.Mvc.Grid.WebResources' GridWebResourcesHelper: the resource name of the grid's client script.
namespace C1.Web.Mvc.Grid.WebResources
{
    /// <summary>
    /// The names of the grid's client resources.
    /// </summary>
    internal static class GridWebResourcesHelper
    {
        /// <summary>
        /// The grid's client script, which the grid controls build on.
        /// </summary>
        public const string Grid = "C1.Web.Mvc.Client.Grid";
    }
}
