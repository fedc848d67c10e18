/*
 * Describes SQL Server to the generic provider layer: its name, its category and whether it
 * supports procedures. It also supplies the delegates that quote names and parameters and that
 * build concatenation and preview SQL. Parameter and table-name quoting use the base class
 * defaults.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using System.Data.Common;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal
{
    public class SqlProviderInfo : ProviderInfoBase
    {
        public override string ProviderName => "SqlServer";

        public override string DisplayName => "SqlServer";

        public override string Category => "RDBMS";

        public override bool AllowProcedure => true;

        public override ProviderInfoDelegates.IndexedParametersRequired FuncIndexedParametersRequired => () => false;

        public override ProviderInfoDelegates.GetQuoteParameter FuncQuoteParameter
            => GetDefaultFunc_GetQuoteParameter();

        /// <summary>
        /// No items yields an empty string, and a single item is returned unchanged; two or more
        /// become one call, e.g. [a, b] gives CONCAT(a,b).
        /// </summary>
        public override ProviderInfoDelegates.GetStrConcate FuncStrConcate
            => items => items == null || items.Length == 0 ? "" : items.Length == 1 ? items[0] : $"CONCAT({ string.Join(",", items)})";
        public override ProviderInfoDelegates.GetTablePreviewSql FuncGetTablePreviewSql
            => (schema, table, rowLimit) =>
            {
                var tableName = FuncQuoteTableName(schema, table);
                // Two alternative statements are returned; the OFFSET/FETCH form orders by the
                // first column because SQL Server requires ORDER BY for OFFSET. With rowLimit 10
                // the first is "select top(10) * from" followed by the quoted name.
                return new []{ $"select top({rowLimit}) * from {tableName}", $"select * from {tableName} order by 1 offset 0 rows fetch next {rowLimit} rows only" };
            };

        /// <summary>
        /// The query becomes a derived table aliased TMP, so TOP limits the rows of its result.
        /// </summary>
        public override ProviderInfoDelegates.GetPreviewSql FuncGetPreviewSql => 
            (primitiveSql, rowLimit) => new[] {$"select top({rowLimit})* from ({primitiveSql}) TMP"};

        public override ProviderInfoDelegates.GetQuoteName FuncQuoteTableName
            => GetDefaultFunc_GetQuoteTableName();

        /// <summary>
        /// Always returns null, whatever name is passed.
        /// </summary>
        public override ProviderInfoDelegates.GetUnderlyingProviderName FuncGetUnderlyingProviderName => providerName => null;

        public override ProviderInfoDelegates.CanImportToLocalDb FuncCanImportToLocalDb => (cs) => false;
    }
}
