/*
 * Wraps the standard SQL Server connection and supplies the command wrapper, database listing and
 * unified schema access that the generic wrapper and interfaces ask for. The database list reads
 * the standard Databases schema collection. The explicit interface GetSchema overloads all funnel
 * into SqlSchemaUnifier. GetDatabases calls the class's own GetSchema rather than these explicit
 * overloads, so its rows are not unified.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Data.SqlClient;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Data.DataSource.Common.Abstraction;
using GrapeCity.Data.DataSource.Common.Abstraction.Wrappers;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer
{
    [ProviderInfoAttribute(typeof(SqlProviderInfo))]
    public class GcSqlConnection : DbConnectionWrap<SqlConnection, SqlCommand, SqlParameter>, IGetUnifiedSchema, IGetDatabases
    {
        public GcSqlConnection() : base()
        {
        }

        public GcSqlConnection(string connectionString) : base(connectionString)
        {

        }

        public string[] GetDatabases()
        {
            List<string> innerList = new List<string>();
            // A connection that is not open is opened here and is left open after the call
            // returns.
            if (State != ConnectionState.Open)
                Open();
            foreach (var i in GetSchema("Databases").Rows)
            {
                // The database name is taken from the first column of each row.
                innerList.Add((i as DataRow).ItemArray[0].ToString());
            }
            return innerList.ToArray();
        }

        protected override DbCommandWrap<SqlConnection, SqlCommand, SqlParameter> CreateDbCommandWrap()
        {
            return new GcSqlCommand(this);
        }

        protected override SqlConnection CreateInnerConnection()
        {
            return new SqlConnection();
        }

        protected override SqlConnection CreateInnerConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// With no collection name, the tables collection is used.
        /// </summary>
        DataTable IGetUnifiedSchema.GetSchema()
        {
            return ((IGetUnifiedSchema)this).GetSchema("tables");
        }

        DataTable IGetUnifiedSchema.GetSchema(string collectionName)
        {
            return ((IGetUnifiedSchema)this).GetSchema(collectionName, null);
        }

        /// <summary>
        /// Every explicit overload ends here, passing this connection to the unifier with a null
        /// restriction array when none was given.
        /// </summary>
        DataTable IGetUnifiedSchema.GetSchema(string collectionName, string[] restrictionValues)
        {
            return new SqlSchemaUnifier().UnifySchema(this, collectionName, restrictionValues);
        }
    }
}
