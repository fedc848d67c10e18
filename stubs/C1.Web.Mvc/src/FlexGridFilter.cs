// Stand-in for C1.Web.Mvc's FlexGridFilter<T>: the grid's client filter extender.
using Newtonsoft.Json;

namespace C1.Web.Mvc
{
    /// <summary>
    /// Lets the user filter the grid's items on the client.
    /// </summary>
    public class FlexGridFilter<T> : Extender
    {
        /// <summary>
        /// Creates the filter of the grid.
        /// </summary>
        public FlexGridFilter(FlexGridBase<T> grid)
        {
            Grid = grid;
        }

        /// <summary>
        /// Gets the grid that the filter works on.
        /// </summary>
        [JsonIgnore]
        public FlexGridBase<T> Grid { get; private set; }
    }
}
