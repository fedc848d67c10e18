/*
 * Describes the JSON provider to the common layer: its names, its "File" category, and that it has
 * no procedures and no indexed parameters. Quoting, string concatenation and preview SQL use the
 * base defaults, with previews parsed by GCSqlParser. The underlying provider is always reported
 * as "PostgresAdapter". Import into the local database is allowed only when NetSourceLoader cannot
 * load the connection string.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlParse;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using static GrapeCity.Enterprise.Data.DataSource.Common.Provider.ProviderInfoDelegates;
using GrapeCity.Enterprise.Data.DataSource.Extension;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Internal
{
    class JsonProviderInfo : ProviderInfoBase
    {
        #region ProviderInfoBase
        public override string ProviderName => "Json";
#pragma warning disable PC001
        public override string DisplayName => "Json";

        public override string Category => "File";

        public override bool AllowProcedure => false;

        public override IndexedParametersRequired FuncIndexedParametersRequired => () =>
        {
            return false;
        };
#pragma warning restore PC001
        public override GetQuoteParameter FuncQuoteParameter => GetDefaultFunc_GetQuoteParameter();

        public override GetQuoteName FuncQuoteTableName => GetDefaultFunc_GetQuoteTableName();

        public override GetStrConcate FuncStrConcate => GetDefaultFunc_GetStrConcate();

        public override GetTablePreviewSql FuncGetTablePreviewSql => GetDefaultFunc_GetTablePreviewSql();

        public override GetPreviewSql FuncGetPreviewSql => GetDefaultFunc_GetPreviewSql(new GCSqlParser());

        /// <summary>
        /// The provider name passed in is ignored, so the result is the same for every input.
        /// </summary>
        public override GetUnderlyingProviderName FuncGetUnderlyingProviderName => providerName => "PostgresAdapter";

        public override CanImportToLocalDb FuncCanImportToLocalDb => (connectionString) =>
        {
            var srcLoader = new NetSourceLoader();
            // The result is negated, so a source NetSourceLoader can load is not imported.
            return !srcLoader.CouldLoad(connectionString, null);
        };
        #endregion
    }
}
