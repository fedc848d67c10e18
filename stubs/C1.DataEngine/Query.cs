// Stand-in for C1.DataEngine's Query: joins, projects and aggregates tables of a workspace and stores the result.
using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.DataEngine
{
    /// <summary>
    /// A query over the tables and queries of a workspace, run by <see cref="Execute"/>.
    /// </summary>
    public class Query
    {
        private readonly Workspace _workspace;
        private readonly RuntimeQuery _query;

        public Query(Workspace workspace, RuntimeQuery query)
        {
            _workspace = workspace;
            _query = query;
        }

        /// <summary>
        /// Joins the sources, projects (and groups) the columns, and stores the result under the query's name.
        /// </summary>
        public void Execute()
        {
            var names = _query.columns.Select(c => c.table).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var sources = names.Select(_workspace.GetData).ToList();
            // A joined row holds one row of each source, in the order of names.
            var rows = sources[0].Rows.Select(r => new[] { r }).ToList();
            for (int s = 1; s < sources.Count; s++)
            {
                rows = Join(rows, sources.Take(s).ToList(), sources[s]);
            }

            var result = new DataList();
            var getters = _query.columns.Select(c =>
            {
                int s = names.FindIndex(n => string.Equals(n, c.table, StringComparison.OrdinalIgnoreCase));
                int i = sources[s].Columns.FindIndex(x => string.Equals(x.Name, c.column, StringComparison.OrdinalIgnoreCase));
                if (i < 0)
                {
                    throw new ArgumentException($"No column '{c.column}' in '{c.table}'.");
                }
                var type = string.IsNullOrEmpty(c.op) ? sources[s].Columns[i].DataType : (c.op.ToLowerInvariant() == "count" ? typeof(long) : typeof(double)).FullName;
                result.Columns.Add(new Column { Name = c.alias ?? c.column, DataType = type });
                return (Func<object[][], object>)(r => r[s][i]);
            }).ToArray();

            var keys = Enumerable.Range(0, getters.Length).Where(k => string.IsNullOrEmpty(_query.columns[k].op)).ToArray();
            if (keys.Length == getters.Length)
            {
                result.Rows.AddRange(rows.Select(r => getters.Select(g => g(r)).ToArray()));
            }
            else
            {
                foreach (var group in rows.GroupBy(r => string.Join("\u001f", keys.Select(k => getters[k](r)))))
                {
                    result.Rows.Add(getters.Select((g, k) => keys.Contains(k) ? g(group.First())
                        : Aggregate(_query.columns[k].op, group.Select(g).Where(v => v != null).ToArray())).ToArray());
                }
            }
            _workspace.SetData(_query.name, result, _query);
        }

        /// <summary>
        /// Joins each row to the rows of the next source whose columns of the same name as a column
        /// of an earlier source hold equal values; with no such column, every pair is kept.
        /// </summary>
        private static List<object[][]> Join(List<object[][]> rows, List<IDataList> earlier, IDataList next)
        {
            var pairs = new List<(int source, int column, int nextColumn)>();
            for (int n = 0; n < next.Columns.Count; n++)
            {
                for (int s = 0; s < earlier.Count && !pairs.Any(p => p.nextColumn == n); s++)
                {
                    int c = earlier[s].Columns.FindIndex(x => string.Equals(x.Name, next.Columns[n].Name, StringComparison.OrdinalIgnoreCase));
                    if (c >= 0)
                    {
                        pairs.Add((s, c, n));
                    }
                }
            }
            var lookup = next.Rows.ToLookup(r => string.Join("\u001f", pairs.Select(p => r[p.nextColumn])));
            return rows.SelectMany(r => lookup[string.Join("\u001f", pairs.Select(p => r[p.source][p.column]))]
                .Select(n => r.Append(n).ToArray())).ToList();
        }

        /// <summary>
        /// The aggregate of the non-null values: count as a long, the others as a double (null for an empty group).
        /// </summary>
        private static object Aggregate(string op, object[] values)
        {
            var numbers = values.Select(Convert.ToDouble);
            switch (op?.ToLowerInvariant())
            {
                case "count": return (long)values.Length;
                case "sum": return numbers.Sum();
                case "avg": return values.Length == 0 ? null : numbers.Average();
                case "min": return values.Length == 0 ? null : numbers.Min();
                case "max": return values.Length == 0 ? null : numbers.Max();
                default: throw new ArgumentException($"No aggregate '{op}'.");
            }
        }
    }
}
