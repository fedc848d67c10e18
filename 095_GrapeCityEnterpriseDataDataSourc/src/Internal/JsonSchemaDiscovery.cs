using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    /// <summary>
    /// Infers the columns of the selected tokens: each token is flattened the way
    /// JsonDataExtractor flattens it, the columns come in the order they first appear, and each
    /// takes the type its values share (long, double for mixed numbers, bool, DateTime), string
    /// otherwise.
    /// </summary>
    internal class JsonSchemaDiscovery
    {
        private readonly IEnumerable<JToken> _tokens;

        public JsonSchemaDiscovery(IEnumerable<JToken> tokens)
        {
            _tokens = tokens;
        }

        /// <summary>
        /// Reads the first schemaInferPolicy tokens (all when it is 0 or less) and hands back their
        /// flattened rows.
        /// </summary>
        public IEnumerable<JsonColumnSchema> GetColumnsSchema(int schemaInferPolicy, out IList<IDictionary<string, object>> rows)
        {
            var tokens = schemaInferPolicy > 0 ? _tokens.Take(schemaInferPolicy) : _tokens;
            var extractor = new JsonDataExtractor(null, null);
            var paths = new Dictionary<string, string>();
            var flattened = new List<IDictionary<string, object>>();
            rows = flattened;
            foreach (var token in tokens)
            {
                var row = new Dictionary<string, object>();
                extractor.FillDataRow(row, token);
                flattened.Add(row);
                foreach (var value in (token is JContainer container ? container.DescendantsAndSelf() : new[] { token }).OfType<JValue>())
                {
                    var path = value.Path.Substring(token.Path.Length).TrimStart('.');
                    var name = path.Replace("].", "_").Replace(".", "_").Replace("[", "_").Replace("]", "");
                    if (name.Length > 0 && !paths.ContainsKey(name))
                    {
                        paths.Add(name, path);
                    }
                }
            }

            var names = flattened.SelectMany(r => r.Keys).Distinct().ToList();
            return names.Select(name =>
            {
                var values = flattened.Select(r => r.TryGetValue(name, out var v) ? v : null).ToList();
                return new JsonColumnSchema
                {
                    ColumnName = name,
                    DataType = InferType(values.Where(v => v != null)),
                    AllowNull = values.Any(v => v == null),
                    JSONPath = paths.TryGetValue(name, out var path) ? path : name
                };
            }).ToList();
        }

        private static Type InferType(IEnumerable<object> values)
        {
            var types = values.Select(v => v.GetType()).Distinct().ToList();
            if (types.Count == 1 && (types[0] == typeof(long) || types[0] == typeof(double) || types[0] == typeof(bool) || types[0] == typeof(DateTime)))
            {
                return types[0];
            }
            if (types.Count > 0 && types.All(t => t == typeof(long) || t == typeof(double)))
            {
                return typeof(double);
            }
            return typeof(string);
        }
    }
}
