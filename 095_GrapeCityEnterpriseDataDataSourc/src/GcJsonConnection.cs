/*
 * Public connection wrapper for the JSON source. It builds JsonConnectionImpl inner connections
 * and GcJsonCommand wrappers, and exposes a unified schema through IGetUnifiedSchema. The three
 * GetSchema overloads chain: with no argument the collection defaults to "tables", with one
 * argument the restrictions are null, and the full overload hands the work to
 * CustomDataSourceSchemaUnifier.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Data.DataSource.Common.Abstraction.Wrappers;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using GrapeCity.Enterprise.Data.DataSource.Json.Internal;
using System.Data;


namespace GrapeCity.Enterprise.Data.DataSource.Json 
{
    /// <summary>
    /// The attribute ties this connection type to JsonProviderInfo, the same provider description
    /// that GcJsonCommand returns.
    /// </summary>
    [ProviderInfoAttribute(typeof(JsonProviderInfo))]
    public class GcJsonConnection : DbConnectionWrap<JsonConnectionImpl, JsonCommandImpl, GCDbParameter>, IGetUnifiedSchema
    {
        #region Constructors
        public GcJsonConnection() : base()
        {
        }

        public GcJsonConnection(string connectionString) : base(connectionString)
        {
        }
        #endregion

        #region Override methods
        /// <summary>
        /// Each command wrapper is given this connection, so its inner command is created from this
        /// connection's inner connection.
        /// </summary>
        protected override DbCommandWrap<JsonConnectionImpl, JsonCommandImpl, GCDbParameter> CreateDbCommandWrap() => new GcJsonCommand(this);

        protected override JsonConnectionImpl CreateInnerConnection() => new JsonConnectionImpl();

        protected override JsonConnectionImpl CreateInnerConnection(string connectionString) => new JsonConnectionImpl(connectionString);
        #endregion

        #region IGetUnifiedSchema
        /// <summary>
        /// The interface is implemented explicitly, so these overloads are reached only through an
        /// IGetUnifiedSchema reference.
        /// </summary>
        DataTable IGetUnifiedSchema.GetSchema() => ((IGetUnifiedSchema)this).GetSchema("tables");

        DataTable IGetUnifiedSchema.GetSchema(string collectionName) => ((IGetUnifiedSchema)this).GetSchema(collectionName, null);

        /// <summary>
        /// A new unifier is created on every call, so no schema result is cached here.
        /// </summary>
        DataTable IGetUnifiedSchema.GetSchema(string collectionName, string[] restrictionValues) =>
            new CustomDataSourceSchemaUnifier().UnifySchema(this, collectionName, restrictionValues);
        #endregion
    }
}
