// Stand-in for C1.DataEngine's DataSource: a table or query as a workspace's metadata names it.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace C1.DataEngine
{
    /// <summary>
    /// A base table or query of a workspace as the metadata names it.
    /// </summary>
    public class DataSource
    {
        [XmlAttribute]
        public string Name { get; set; }

        public List<Column> Columns { get; set; } = new List<Column>();

        /// <summary>
        /// The definition of a query; null for a base table.
        /// </summary>
        public RuntimeQuery Query { get; set; }
    }
}
