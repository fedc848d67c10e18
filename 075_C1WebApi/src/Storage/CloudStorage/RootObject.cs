using System;
using System.Collections.Generic;

namespace C1.Web.Api.Storage.CloudStorage
{
    /// <summary>
    /// The JSON of a OneDrive children listing: its items are in <see cref="value"/>.
    /// </summary>
    public class RootObject
    {
        /// <summary>
        /// The items of the folder.
        /// </summary>
        public List<Value> value { get; set; }
    }

    /// <summary>
    /// One OneDrive item.
    /// </summary>
    public class Value
    {
        /// <summary>
        /// The item's name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// The size in bytes.
        /// </summary>
        public long size { get; set; }

        /// <summary>
        /// When the item was last modified.
        /// </summary>
        public DateTime lastModifiedDateTime { get; set; }

        /// <summary>
        /// Set for a folder, null for a file.
        /// </summary>
        public object folder { get; set; }
    }
}
