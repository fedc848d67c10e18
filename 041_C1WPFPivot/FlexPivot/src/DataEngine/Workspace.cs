using System.Collections.Generic;
using System.Data;

namespace C1.DataEngine
{
    /// <summary>
    /// The tables and queries a pivot engine can connect to, by name.
    /// </summary>
    public class Workspace
    {
        /// <summary>Gets the tables of the workspace by name.</summary>
        public Dictionary<string, DataTable> Tables { get; } = new Dictionary<string, DataTable>();

        /// <summary>Gets the results of the workspace's queries by name.</summary>
        public Dictionary<string, DataTable> Queries { get; } = new Dictionary<string, DataTable>();

        /// <summary>Whether a table is named <paramref name="name"/>.</summary>
        public bool TableExists(string name)
        {
            return Tables.ContainsKey(name);
        }

        /// <summary>Whether a query is named <paramref name="name"/>.</summary>
        public bool QueryExists(string name)
        {
            return Queries.ContainsKey(name);
        }

        internal DataTable Get(string name)
        {
            DataTable table;
            return Tables.TryGetValue(name, out table) || Queries.TryGetValue(name, out table) ? table : null;
        }
    }
}
