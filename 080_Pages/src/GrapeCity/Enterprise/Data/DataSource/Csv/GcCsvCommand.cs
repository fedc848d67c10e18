using System.Data.Common;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.AdoBase.FileDataSource;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;

namespace GrapeCity.Enterprise.Data.DataSource.Csv
{
    /// <summary>
    /// A read-only command over a CSV source; the in-memory executor runs its SQL over "DefaultTable".
    /// </summary>
    public class GcCsvCommand : FileDataSourceCommand<GcCsvCommand>
    {
        private GcCsvConnection _connection;

        public GcCsvCommand() : base()
        {
        }

        public GcCsvCommand(GcCsvConnection connection) : base()
        {
            _connection = connection;
        }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set => _connection = value as GcCsvConnection;
        }

        protected override DbParameter CreateDbParameter() => new GCDbParameter();

        public override void Prepare()
        {
        }

        protected override int ExecuteNonQueryCore() => throw new GcException(GcErrorCode.NotSupport);
    }
}
