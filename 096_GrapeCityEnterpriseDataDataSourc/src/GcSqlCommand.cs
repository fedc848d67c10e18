/*
 * Adapts the standard SQL Server command to the generic command wrapper. The inner command is
 * created from the wrapped connection, and each generic parameter becomes a SqlParameter with a
 * quoted name. Every reader the inner command returns passes through one shared converter built
 * from the SQL Server type mappings.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using GrapeCity.Data.DataSource.Common.Abstraction;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal;
using GrapeCity.Data.DataSource.Common.Abstraction.Wrappers;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer
{
    public class GcSqlCommand : DbCommandWrap<SqlConnection, SqlCommand, SqlParameter>
    {
        public GcSqlCommand() : base()
        {

        }

        internal GcSqlCommand(GcSqlConnection connection) : base(connection)
        {

        }
        protected override bool NeedArrayParameterConversion => true;

        protected override ProviderInfoBase ProviderInfo => new SqlProviderInfo();

        protected override SqlCommand CreateInnerCommand(SqlConnection connection)
        {
            return connection.CreateCommand();
        }

        protected override SqlParameter CreateInnerParameter(GCDbParameter genericParameter)
        {
            var p = UnderlyingCommand.CreateParameter();
            // The leading @ is trimmed before quoting, so a name given with or without it is
            // quoted the same way; the name is taken from Item2 of the returned tuple.
            p.ParameterName = new SqlProviderInfo().FuncQuoteParameter(genericParameter.ParameterName.TrimStart('@')).Item2;
            p.Value = genericParameter.Value;
            return p;
        }

        /// <summary>
        /// Built once and shared by every command; each column's SQL type name is resolved through
        /// FindMapping.
        /// </summary>
        static Func<DbDataReader, DbDataReader> _dbDataReaderConverter = DbDataReaderConverter.CreateDbDataReaderConverter<SqlDataReader>(name => SqlServerDataTypeMappings.FindMapping(name));

        protected override DbDataReader ConvertDbDataReader(DbDataReader innercommandDataReader)
        {
            return _dbDataReaderConverter(innercommandDataReader);
        }
    }
}
