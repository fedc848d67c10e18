// Stand-in for C1.DataEngine's query column: a source column, an optional aggregate and alias.
namespace C1.DataEngine
{
    /// <summary>
    /// A column of a <see cref="RuntimeQuery"/>: a column of a table or query, an optional aggregate
    /// (sum, avg, min, max, count) and an optional name for the result.
    /// </summary>
    public class RuntimeColumn
    {
        public string table { get; set; }

        public string column { get; set; }

        public string op { get; set; }

        public string alias { get; set; }
    }
}
