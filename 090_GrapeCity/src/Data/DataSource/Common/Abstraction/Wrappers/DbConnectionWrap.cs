/*
 * Wraps a provider DbConnection: state, schema queries, timeouts, transactions and open and close
 * forward to the inner connection, with debug logging added. Commands come from the subclass
 * through CreateDbCommandWrap and are bound to this wrapper, which points the inner command at the
 * inner connection, so a command created here runs on the same inner connection.
 */
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace GrapeCity.Data.DataSource.Common.Abstraction.Wrappers
{
    public abstract class DbConnectionWrap<TInnerConnection, TInnerCommand, TInnerParameter> : DbConnection
        where TInnerConnection : DbConnection, new()
        where TInnerCommand : DbCommand, new()
        where TInnerParameter : DbParameter
    {
        public TInnerConnection UnderlyingConnection { get; }

        private string _connectionTypeName = typeof(TInnerConnection).Name;
        private string _commandTypeName = typeof(TInnerCommand).Name;

        protected ILogger Logger = Log.ForContext<TInnerConnection>();

        /// <summary>
        /// Both constructors call the abstract factory from the base constructor, before any
        /// subclass constructor body runs, so an implementation cannot rely on state that body
        /// sets.
        /// </summary>
        public DbConnectionWrap()
        {
            UnderlyingConnection = CreateInnerConnection();
            Logger?.Debug($"'{_connectionTypeName}' Connection created.");
        }

        public DbConnectionWrap(string connectionString)
        {
            UnderlyingConnection = CreateInnerConnection(connectionString);
            Logger?.Debug($"'{_connectionTypeName}' Connection created.");
        }

        protected abstract TInnerConnection CreateInnerConnection();

        protected abstract TInnerConnection CreateInnerConnection(string connectionString);

        protected override DbCommand CreateDbCommand()
        {
            var command = this.CreateDbCommandWrap();
            // This goes through DbCommandWrap's DbConnection setter, which stores this wrapper and
            // gives the inner command the inner connection.
            command.Connection = this;
            return command;
        }

        protected abstract DbCommandWrap<TInnerConnection, TInnerCommand, TInnerParameter> CreateDbCommandWrap();

        public override string ConnectionString
        {
            get => UnderlyingConnection.ConnectionString;
            set
            {
                UnderlyingConnection.ConnectionString = value;
                // The connection string itself never reaches the log.
                Logger?.Debug($"Connection string set to [ENCRYPTED DATA].");
            }
        }

        public override string Database => UnderlyingConnection.Database;

        public override string DataSource => UnderlyingConnection.DataSource;

        public override string ServerVersion => UnderlyingConnection.ServerVersion;

        public override ConnectionState State => UnderlyingConnection.State;

        public override void ChangeDatabase(string databaseName)
        {
            UnderlyingConnection.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            UnderlyingConnection.Open();
            Logger?.Debug($"'{_connectionTypeName}' connection opened.");
        }

        public override void Close()
        {
            UnderlyingConnection.Close();
            Logger?.Debug($"'{_connectionTypeName}' connection closed.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The provider's transaction is returned as is, not wrapped; DbCommandWrap's
            // Transaction setter passes it straight to the inner command.
            return UnderlyingConnection.BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// The wrapper owns the inner connection and disposes it before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Please see CA2215 for more details.
            ((Component) this.UnderlyingConnection)?.Dispose();
            base.Dispose(disposing);
        }

        public override int ConnectionTimeout => UnderlyingConnection.ConnectionTimeout;

        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
            UnderlyingConnection.EnlistTransaction(transaction);
        }

        public override DataTable GetSchema()
        {
            return UnderlyingConnection.GetSchema();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return UnderlyingConnection.GetSchema(collectionName);
        }

        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return UnderlyingConnection.GetSchema(collectionName, restrictionValues);
        }

        /// <summary>
        /// The log line is written once the task exists, before the connection has finished
        /// opening.
        /// </summary>
        public override Task OpenAsync(CancellationToken cancellationToken)
        {
            var task = UnderlyingConnection.OpenAsync(cancellationToken);
            Logger?.Debug($"Task created for opening '{_connectionTypeName}' connection.");
            return task;
        }

        public override object InitializeLifetimeService()
        {
            return UnderlyingConnection.InitializeLifetimeService();
        }
    }
}
