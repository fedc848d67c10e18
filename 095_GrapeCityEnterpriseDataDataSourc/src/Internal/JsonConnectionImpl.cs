/*
 * Inner connection that reads a JSON document named by the connection string, selects tokens with
 * the JSONPATH setting, and exposes them as one table named "DefaultTable".
 * ParseExtraPropertiesFromConnectionString stores the path, which must be set before JTokens is
 * first read because the selection uses it. OpenReadFileDataTable infers the column schema from
 * the tokens, limited by SchemaInferPolicy, and loads those rows. JsonCommandImpl later reads
 * JTokens and ColumnSchemas to append the rest. The tokens are loaded once and cached until the
 * connection string changes. Commands and schema queries require the open state.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource;
using GrapeCity.Enterprise.Data.DataSource.Extension;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Newtonsoft.Json.Serialization;
using Serilog;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    public class JsonConnectionImpl : FileDataSourceConnection<JsonConnectionImpl>
    {
        /// <summary>
        /// Holds the JSONPATH setting, which is "$" when it is empty or absent.
        /// </summary>
        private string _jsonPath;
        /// <summary>
        /// Holds the columns inferred at open, which LoadSchemaDefinitionsObject returns.
        /// </summary>
        private IEnumerable<JsonColumnSchema> _columnScheme;
        /// <summary>
        /// Caches the selected tokens; null means they have not been loaded yet.
        /// </summary>
        private IEnumerable<JToken> _jTokens;

        public JsonConnectionImpl() : base()
        {
        }

        public JsonConnectionImpl(string connectionString) : base(connectionString)
        {
        }

        public override string ConnectionString
        {
            get => base.ConnectionString;

            set
            {
                base.ConnectionString = value;
                // Clearing the cache and closing the connection forces the next open to read the
                // new source instead of stale tokens.
                _jTokens = null;
                _state = ConnectionState.Closed;
            }
        }

        public IEnumerable<JsonColumnSchema> ColumnSchemas
        {
            // If SchemaDefinitions holds anything other than JsonColumnSchema items, the cast
            // gives null.
            get => SchemaDefinitions as IEnumerable<JsonColumnSchema>;

            set => SchemaDefinitions = value;
        }

        internal IEnumerable<JToken> JTokens
        {
            get
            {
                // The source is read only on first access; later reads reuse the cached selection.
                if (_jTokens == null)
                {
                    using (var stream = SourceLoader.Load(ConnectionString))
                    {
                        _jTokens = JsonPathHelper.SelectJsonTokens(stream, _jsonPath);
                        try
                        {
                            // The selection is read lazily, so Any() forces the parse while the
                            // stream is open and JsonException can still be reported as a
                            // ParseError that carries the path.
                            _jTokens.Any();
                        }
                        catch (JsonException ex)
                        {
                            // The parse error is wrapped with the JSONPath, so the failing
                            // selection is named in the exception.
                            throw new GcException(GcErrorCode.ParseError, ex)
                                .AddInfo("JsonPath", _jsonPath);
                        }
                    }
                }
                return _jTokens;
            }
        }

        protected override DbCommand CreateDbCommand()
        {
            if (ConnectionState.Open != _state)
            {
                throw new GcException(GcErrorCode.ConnectionIsNotOpen);
            }
            // The command receives the current path and source description, so a later change to
            // the connection string does not alter them.
            return new JsonCommandImpl(this, SourceDescription, _jsonPath);
        }

        protected override DataTable GetTablesSchema(string[] restrictionValues)
        {
            if (ConnectionState.Open != _state)
            {
                throw new GcException(GcErrorCode.GetSchemaOnClosedConnection);
            }
            // The restriction is accepted when it is null, empty, or contains "DefaultTable" in
            // any case. For example, {"defaulttable"} and {"x","DefaultTable"} pass, while
            // {"Other"} throws RestrictionValueIsNotSupported.
            if (restrictionValues == null
                || restrictionValues.Length == 0
                || restrictionValues.Contains("DefaultTable", System.StringComparer.OrdinalIgnoreCase))
            {
                var tableSchema = new DataTable("Tables");
                tableSchema.Columns.Add("TableName");
                // A single row is returned because the source always exposes exactly one table.
                tableSchema.Rows.Add("DefaultTable");
                return tableSchema;
            }
            else
            {
                throw new GcException(GcErrorCode.RestrictionValueIsNotSupported)
                    .AddInfo("RestrictionValues", restrictionValues);
            }
        }

        protected override DataTable GetColumnsSchema(string[] restrictionValues)
        {
            if (ConnectionState.Open != _state)
            {
                throw new GcException(GcErrorCode.GetSchemaOnClosedConnection);
            }
            // The restrictions are checked with the same rule as GetTablesSchema.
            if (restrictionValues == null
                || restrictionValues.Length == 0
                || restrictionValues.Contains("DefaultTable", System.StringComparer.OrdinalIgnoreCase))
            {
                var columnSchema = new DataTable("Columns");
                columnSchema.Columns.Add("ColumnName", typeof(string));
                columnSchema.Columns.Add("DataType", typeof(Type));
                columnSchema.Columns.Add("Path", typeof(string));
                columnSchema.Columns.Add("AllowDBNull", typeof(bool));
                columnSchema.Columns.Add("TableName", typeof(string));
                // Each column schema adds one row, and every row is tagged with the table name
                // "DefaultTable".
                foreach (var c in ColumnSchemas)
                {
                    columnSchema.Rows.Add(c.ColumnName, c.DataType, c.JSONPath, c.AllowNull, "DefaultTable");
                }
                return columnSchema;
            }
            else
            {
                throw new GcException(GcErrorCode.RestrictionValueIsNotSupported)
                    .AddInfo("RestrictionValues", restrictionValues);
            }
        }

        protected override object LoadSchemaDefinitionsObject()
        {
            // Returns the schema inferred by OpenReadFileDataTable; it stays null until that
            // method has run.
            return _columnScheme;
        }

        protected override object LoadUserDefinitionSchema()
        {
            // OfType keeps only the JsonColumnSchema entries from the user-defined schema and
            // drops any other kind.
            return LoadColumnSchemas().OfType<JsonColumnSchema>();
        }

        protected override ColumnSchema GetColumnSchemaWithSpecificValue(JObject jObject)
        {
            return new JsonColumnSchema
            {
                JSONPath = jObject.GetValue("JSONPath").Value<string>()
            };
        }

        protected override void ParseExtraPropertiesFromConnectionString()
        {
            // For example, JSONPATH=$.items[*] selects each element of the items array as a row,
            // and no setting selects the whole document.
            _jsonPath = ConnectionStringBuilder.GetItem("JSONPATH");
            if (string.IsNullOrEmpty(_jsonPath))
            {
                _jsonPath = "$";
            }
            Logger?.Debug($"Using parser config: JSONPATH=[{_jsonPath}]");
        }

        protected override List<FileDataTable> OpenReadFileDataTable()
        {
            JsonSchemaDiscovery jsonFile = new JsonSchemaDiscovery(JTokens);
            IList<IDictionary<string, object>> nvcs;
            // Discovery returns both the column schema and one name-to-value dictionary per
            // sampled token.
            _columnScheme = jsonFile.GetColumnsSchema(SchemaInferPolicy, out nvcs);

            List<object[]> results = new List<object[]>();
            int nCoutn = _columnScheme.Count();
            // convert list of dictionary to list of array
            foreach (var r in nvcs)
            {
                // Values are placed in schema order. With columns [a,b,c], the row {a:1,c:3}
                // becomes [1,null,3].
                var a = new object[nCoutn];
                var col = 0;
                foreach (var c in _columnScheme)
                {
                    object o;
                    if (r.TryGetValue(c.ColumnName, out o))
                    {
                        a[col++] = o;
                    }
                    else
                    {
                        a[col++] = null;
                    }
                }
                results.Add(a);
            }

            // The table's columns follow the inferred schema order, which is the same order used
            // for the row arrays above.
            var fileDateTable = new FileDataTable
            {
                TableName = "DefaultTable",
                UseDBNullAsDefaultValue = true,
                Columns = _columnScheme.Select(c => ValueTuple.Create(c.ColumnName, c.DataType)).ToArray(),
                ConverterFactory = new FileDataTable.ColumnConverterFactory()
                    .AddConverter<DateTime>(o =>
                    {
                        // A value that is not already a DateTime is cast to string. It is parsed
                        // first with the current culture, then with the invariant culture, and
                        // that second parse throws if it also fails.
                        if (typeof(DateTime) != o.GetType())
                        {
                            return DateTime.TryParse((string)o, out var r) ? r : DateTime.Parse((string)o, CultureInfo.InvariantCulture);
                        }

                        return o;
                    })
            };

            fileDateTable.AppendRowsWithoutTypeInference(results);
            // Loading is finished when the policy is zero or negative, or when it is at least the
            // token count. A policy of 100 with 250 tokens leaves the table partial, so the
            // command later loads the remaining rows. A policy of 300 with 250 tokens finishes it.
            fileDateTable.Finished = SchemaInferPolicy <= 0 || !(SchemaInferPolicy < JTokens.Count());
            var completeness = fileDateTable.Finished ? "fully" : "partially";
            Logger?.Debug($"Json file data {completeness} loaded. ColumnCount={fileDateTable.Columns.Length}");
            return new List<FileDataTable> { fileDateTable };
        }
    }
}
