using System.ComponentModel; 

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The GroupDescription takes the PropertyName and the sort direction in GroupRow.
    /// </summary>
    public class GroupDescription
    {
        /// <summary>
        /// Initializes a new instance of the GroupDescription class for the specified property.
        /// </summary>
        /// <param name="propertyName">Name of column to sort.</param>
        public GroupDescription(string propertyName)
            : this(propertyName, ListSortDirection.Ascending)
        {
        }
        /// <summary>
        /// Initializes a new instance of the GroupDescription class for the specified property by using the sort by the specified direction.
        /// </summary>
        /// <param name="propertyName">Name of column to sort.</param>
        /// <param name="sortDirection">The direction to sort the data for grouping.</param>
        public GroupDescription(string propertyName, ListSortDirection? sortDirection)
            : this(propertyName, sortDirection, true)
        {
        }
        /// <summary>
        /// Initializes a new instance of the GroupDescription class for the specified property by using the specified direction  and optional grouping.
        /// </summary>
        /// <param name="propertyName">Name of column to sort.</param>
        /// <param name="sortDirection">The direction to sort the data for grouping.</param>
        /// <param name="group">Whether data should be grouped in GroupRows.</param>
        public GroupDescription(string propertyName, ListSortDirection? sortDirection, bool group)
        {
            // SortDirection may be null; Group is false only when a caller asks for sorting
            // without group rows.
            PropertyName = propertyName;
            SortDirection = sortDirection;
            Group = group;
        }

        /// <summary>
        /// Gets or sets the name of the property to group on.
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// Gets or sets the sort direction used when sorting this group's items.
        /// </summary>
        public ListSortDirection? SortDirection { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether data should be grouped in GroupRows.
        /// </summary>
        public bool Group { get; set; }
    }
}
