// Stand-in for C1.DataEngine's query definition: a query's name and columns, as the workbench sends it.
using System.Collections.Generic;

namespace C1.DataEngine
{
    /// <summary>
    /// A query as the page sends it: its name and its columns. Columns from several tables join the
    /// rows whose columns of the same name hold equal values; with an aggregate among the columns,
    /// the others group the rows.
    /// </summary>
    public class RuntimeQuery
    {
        public string name { get; set; }

        public List<RuntimeColumn> columns { get; set; } = new List<RuntimeColumn>();
    }
}
