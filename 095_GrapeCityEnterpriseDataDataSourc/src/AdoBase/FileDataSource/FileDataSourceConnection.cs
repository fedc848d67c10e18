using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.AdoBase;
using GrapeCity.Enterprise.Data.DataSource.Common.Cache;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Enterprise.Data.DataSource.Extension;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource
{
    /// <summary>
    /// The tables of a file source as the commands read them.
    /// </summary>
    internal interface IFileDataSourceConnection
    {
        List<FileDataTable> FileDataTables { get; set; }
    }

    /// <summary>
    /// A connection to a file source: the connection string names the source (URI=..., or
    /// EmbeddedData=...) and SourceLoaderProvider picks the loader; Open reads the tables. Query
    /// results are cached by command text and parameters when "Use Cache" is on.
    /// SchemaInferPolicy=N infers the columns from the first N records and reads the rest on the
    /// first query (0, the default, reads all at Open).
    /// </summary>
    public abstract class FileDataSourceConnection<TConnectionImpl> : GCConnectionBase<TConnectionImpl>, IFileDataSourceConnection
    {
        protected ConnectionState _state = ConnectionState.Closed;

        protected FileDataSourceConnection() : base()
        {
        }

        protected FileDataSourceConnection(string connectionString) : base(connectionString)
        {
        }

        public ILoadSource SourceLoader { get; private set; }

        public string SourceDescription { get; private set; }

        public int SchemaInferPolicy { get; private set; }

        List<FileDataTable> IFileDataSourceConnection.FileDataTables { get; set; }

        public override CachePolicy CachePolicy => CachePolicy.CacheQueryResult;

        public override ConnectionState State => _state;

        public override string Database => string.Empty;

        public override string DataSource => SourceDescription;

        public override string ServerVersion => string.Empty;

        protected override void ParseConnectionString()
        {
            base.ParseConnectionString();
            SourceLoader = SourceLoaderProvider.GetLoader(ConnectionString);
            SourceDescription = SourceLoader?.GetDescription(ConnectionString);
            SchemaInferPolicy = int.TryParse(ConnectionStringBuilder.GetItem("SchemaInferPolicy"), out int policy) ? policy : 0;
            ParseExtraPropertiesFromConnectionString();
        }

        protected virtual void ParseExtraPropertiesFromConnectionString()
        {
        }

        public override void Open()
        {
            if (SourceLoader == null)
            {
                throw new GcException(GcErrorCode.MissedSettingValue).AddInfo("ConfigName", "URI");
            }
            ((IFileDataSourceConnection)this).FileDataTables = OpenReadFileDataTable();
            _state = ConnectionState.Open;
        }

        public override void Close()
        {
            _state = ConnectionState.Closed;
        }

        protected abstract List<FileDataTable> OpenReadFileDataTable();

        public override void ChangeDatabase(string databaseName)
        {
            throw new GcException(GcErrorCode.NotSupport);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new GcException(GcErrorCode.NotSupport);
        }

        /// <summary>
        /// The "SchemaDefinition" setting: a JSON array of columns, each with ColumnName, DataType
        /// (a CLR type name), AllowNull and what the source's own column schema adds.
        /// </summary>
        protected IEnumerable<ColumnSchema> LoadColumnSchemas()
        {
            return JArray.Parse(UserSchemaDefinition).OfType<JObject>().Select(o =>
            {
                var column = GetColumnSchemaWithSpecificValue(o);
                column.ColumnName = o.Value<string>("ColumnName");
                column.DataType = Type.GetType(o.Value<string>("DataType") ?? "System.String", true);
                column.AllowNull = o.Value<bool?>("AllowNull") ?? true;
                return column;
            }).ToList();
        }

        protected virtual ColumnSchema GetColumnSchemaWithSpecificValue(JObject jObject)
        {
            return new ColumnSchema();
        }
    }
}
