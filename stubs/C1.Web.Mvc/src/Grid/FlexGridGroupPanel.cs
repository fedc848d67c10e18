// Stand-in for C1.Web.Mvc.Grid's FlexGridGroupPanel<T>: the grid's client group panel extender.
using Newtonsoft.Json;

namespace C1.Web.Mvc.Grid
{
    /// <summary>
    /// A panel where the user drops headers to group the grid's items by them.
    /// </summary>
    public class FlexGridGroupPanel<T> : Extender
    {
        /// <summary>
        /// Creates the group panel of the grid, in the element of the selector or, where it is
        /// null, above the grid.
        /// </summary>
        public FlexGridGroupPanel(FlexGridBase<T> grid, string selector = null)
        {
            Grid = grid;
            Selector = selector;
        }

        /// <summary>
        /// Gets the grid that the panel groups.
        /// </summary>
        [JsonIgnore]
        public FlexGridBase<T> Grid { get; private set; }

        /// <summary>
        /// Gets the selector of the panel's element.
        /// </summary>
        public string Selector { get; private set; }
    }
}
