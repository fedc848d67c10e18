// Stand-in for the connections of the remote-service ADO.NET providers (kintone, OData): no such
// service can be had here, so a connection keeps its settings and refuses to open.
using System;
using System.Data;
using System.Data.Common;

namespace C1.AdoNet
{
    public abstract class RemoteServiceConnection : DbConnection
    {
        private readonly string _service;

        protected RemoteServiceConnection(string service, string connectionString)
        {
            _service = service;
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database => string.Empty;
        public override string DataSource => string.Empty;
        public override string ServerVersion => string.Empty;
        public override ConnectionState State => ConnectionState.Closed;

        public override void Open() => throw new InvalidOperationException($"No {_service} service can be reached from here.");
        public override void Close() { }
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        protected override DbCommand CreateDbCommand() => throw new NotSupportedException();
    }
}
