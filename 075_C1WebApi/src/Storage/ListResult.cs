namespace C1.Web.Api.Storage
{
    /// <summary>
    /// One item of a cloud folder listing.
    /// </summary>
    public class ListResult
    {
        /// <summary>
        /// Gets or sets the item's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the item is a file or a folder.
        /// </summary>
        public ResultType Type { get; set; }

        /// <summary>
        /// Gets or sets the size in KB.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        public string ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the item id where the provider has one.
        /// </summary>
        public string ItemID { get; set; }
    }

    /// <summary>
    /// The type of a listed item.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// A file.
        /// </summary>
        File,
        /// <summary>
        /// A folder.
        /// </summary>
        Folder
    }
}
