/*
 * Declares the delegate shapes that ProviderInfoBase exposes for provider-specific behaviour:
 * quoting parameters and names, concatenating strings, building preview SQL and testing whether a
 * connection string can be imported to a local database. GetQuoteParameter returns a named tuple
 * holding the original text and the quoted parameter text.
 */
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using System.Data;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Provider
{
    public class ProviderInfoDelegates
    {
        public delegate string GetUnderlyingProviderName(string providerName);
        public delegate bool IndexedParametersRequired();
        public delegate (string original, string targetQuote) GetQuoteParameter(string parameterName);
        public delegate string GetQuoteName(string schemaName,string tableName);
        public delegate string GetStrConcate(params string[] items);
        public delegate string[] GetTablePreviewSql(string schemaName, string tableName, int rowLimit);
        public delegate string[] GetPreviewSql(string primitiveSql, int rowLimit);
        public delegate bool CanImportToLocalDb(string connectionString);
    }
}
