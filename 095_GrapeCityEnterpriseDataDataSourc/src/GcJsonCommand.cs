/*
 * Public command wrapper for the JSON source that fills in the JSON-specific hooks of the generic
 * DbCommandWrap base, which does the rest of the work. The inner command comes from the inner
 * connection, and parameters pass through without conversion.
 */
using GrapeCity.Data.DataSource.Common.Abstraction.Wrappers;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Enterprise.Data.DataSource.Json.Internal;
using Serilog;

namespace GrapeCity.Enterprise.Data.DataSource.Json
{
    public class GcJsonCommand : DbCommandWrap<JsonConnectionImpl, JsonCommandImpl, GCDbParameter>
    {
        #region Constructors
        public GcJsonCommand()
        {
        }

        internal GcJsonCommand(GcJsonConnection connection) : base(connection)
        {
        }
        #endregion

        #region Methods needs override
        protected override bool NeedArrayParameterConversion => false;

        protected override ProviderInfoBase ProviderInfo => new JsonProviderInfo();

        /// <summary>
        /// The cast holds because JsonConnectionImpl.CreateDbCommand returns a JsonCommandImpl, and
        /// that call throws when the inner connection is not open.
        /// </summary>
        protected override JsonCommandImpl CreateInnerCommand(JsonConnectionImpl connection) => (JsonCommandImpl)connection.CreateCommand();

        /// <summary>
        /// The incoming parameter object itself is returned, so no separate inner parameter exists.
        /// </summary>
        protected override GCDbParameter CreateInnerParameter(GCDbParameter genericParameter) => genericParameter;
        #endregion
    }
}
