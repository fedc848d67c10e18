// Stand-in for C1.DataEngine's Workspace: a folder of tables and queries (metadata.xml and one rows file each).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace C1.DataEngine
{
    /// <summary>
    /// A workspace folder: metadata.xml names its base tables and queries, and each one's rows
    /// stand in NAME.rows.json beside it.
    /// </summary>
    public class Workspace : IDisposable
    {
        public string Path { get; private set; }

        public Metadata Metadata { get; private set; } = new Metadata();

        private string MetadataFile => System.IO.Path.Combine(Path, "metadata.xml");

        private string RowsFile(string name) => System.IO.Path.Combine(Path, name + ".rows.json");

        /// <summary>
        /// Opens the folder and reads its metadata.
        /// </summary>
        public void Init(string path)
        {
            Path = path;
            Metadata = Metadata.Load(MetadataFile).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Closes the workspace; what was saved stays in the folder.
        /// </summary>
        public void Dispose()
        {
            Path = null;
            Metadata = new Metadata();
        }

        public void Save() => Metadata.Save(MetadataFile);

        public bool TableExists(string name) => Find(Metadata.BaseTables, name) != null;

        public bool QueryExists(string name) => Find(Metadata.Queries, name) != null;

        /// <summary>
        /// The rows of a base table; a positive limit keeps only that many.
        /// </summary>
        public IDataList GetTableData(string name, int limit) => ReadRows(Find(Metadata.BaseTables, name), limit);

        public IDataList GetQueryData(string name, int limit) => ReadRows(Find(Metadata.Queries, name), limit);

        /// <summary>
        /// Deletes a table's or query's rows file and, with <see cref="ClearFileType.All"/>, its entry.
        /// </summary>
        public void Clear(string name, ClearFileType type)
        {
            File.Delete(RowsFile(name));
            if (type == ClearFileType.All)
            {
                Metadata.BaseTables.RemoveAll(s => Is(s, name));
                Metadata.Queries.RemoveAll(s => Is(s, name));
            }
        }

        /// <summary>
        /// Stores rows under a name, replacing a table or query of that name: a base table, or the
        /// result of the query that <paramref name="query"/> defines.
        /// </summary>
        internal void SetData(string name, IDataList data, RuntimeQuery query = null)
        {
            Clear(name, ClearFileType.All);
            File.WriteAllText(RowsFile(name), JsonSerializer.Serialize(data.Rows));
            (query == null ? Metadata.BaseTables : Metadata.Queries).Add(new DataSource { Name = name, Columns = data.Columns, Query = query });
        }

        /// <summary>
        /// The rows of a table or a query.
        /// </summary>
        internal IDataList GetData(string name) => TableExists(name) ? GetTableData(name, 0) : QueryExists(name) ? GetQueryData(name, 0)
            : throw new ArgumentException($"No table or query '{name}'.", nameof(name));

        private IDataList ReadRows(DataSource source, int limit)
        {
            var data = new DataList();
            data.Columns.AddRange(source.Columns);
            var types = source.Columns.Select(c => c.Type).ToArray();
            var rows = JsonSerializer.Deserialize<List<JsonElement[]>>(File.ReadAllText(RowsFile(source.Name)));
            foreach (var row in limit > 0 ? rows.Take(limit) : rows)
            {
                data.Rows.Add(row.Select((v, i) => v.ValueKind == JsonValueKind.Null ? null : v.Deserialize(types[i])).ToArray());
            }
            return data;
        }

        private static bool Is(DataSource source, string name) => string.Equals(source.Name, name, StringComparison.OrdinalIgnoreCase);

        private static DataSource Find(List<DataSource> sources, string name) => sources.FirstOrDefault(s => Is(s, name));
    }
}
