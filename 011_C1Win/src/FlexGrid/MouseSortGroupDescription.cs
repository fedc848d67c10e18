using System.ComponentModel;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The MouseSortGroupDescription takes the PropertyName and the sort direction.
    /// </summary>
    internal class MouseSortGroupDescription : GroupDescription
    {
        /// <summary>
        /// Initializes a new instance of the MouseSortGroupDescription class for the specified property by using the specified direction and without grouping.
        /// </summary>
        /// <param name="property">Name of column to sort.</param>
        /// <param name="sortDirection">The direction to sort the data for grouping.</param>
        public MouseSortGroupDescription(string property, ListSortDirection sortDirection) : base(property, sortDirection, false)
        {
        }
    }
}
