/*
 * Inner command for the JSON source, built on FileDataSourceCommand, that supports queries only.
 * When all rows are needed, GetFullyLoadedFileDataTables adds the rows that opening the connection
 * did not load. It reads them from the connection's cached tokens and column schemas, starting at
 * the table's current row count.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource;
using GrapeCity.Enterprise.Data.DataSource.Common.Extension;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using Newtonsoft.Json.Linq;
using Serilog;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    public class JsonCommandImpl : FileDataSourceCommand<JsonCommandImpl>
    {
        private JsonConnectionImpl _connection;
        private string _sourceDescription;
        private string _jsonPath;

        public JsonCommandImpl() : base()
        {
        }

        public JsonCommandImpl(JsonConnectionImpl connection, string sourceDescription, string jsonPath) : base()
        {
            _connection = connection;
            _sourceDescription = sourceDescription;
            _jsonPath = jsonPath;
        }

        protected override System.Data.Common.DbConnection DbConnection
        {
            get => _connection;

            // Because of the `as` cast, a connection of any other type is stored as null.
            set => _connection = value as JsonConnectionImpl;
        }

        protected override System.Data.Common.DbParameter CreateDbParameter() => new GCDbParameter();

        public override void Prepare()
        {
        }

        /// <summary>
        /// Non-query execution is refused with NotSupport, so the source is read-only.
        /// </summary>
        protected override int ExecuteNonQueryCore() => throw new GcException(GcErrorCode.NotSupport);

        protected override List<FileDataTable> GetFullyLoadedFileDataTables(List<FileDataTable> fileDataTablesInitByOpen)
        {
            var arrayExtrator = new JsonDataExtractor(_connection.ColumnSchemas, _connection.JTokens);
            // Only the first table is used because opening the connection produces a single
            // "DefaultTable".
            var lazyLoadInitTable = fileDataTablesInitByOpen[0];
            // The existing row count is the start position. If open loaded 100 rows, the first 100
            // tokens are skipped and extraction begins at the 101st.
            var data = arrayExtrator.Extract(lazyLoadInitTable.Rows.Count);
            lazyLoadInitTable.AppendRowsWithoutTypeInference(data);
            // Marking the table finished records that every token has now been loaded.
            lazyLoadInitTable.Finished = true;

            Logger?.Debug($"Json file data loaded completely.");
            return fileDataTablesInitByOpen;
        }
    }
}
