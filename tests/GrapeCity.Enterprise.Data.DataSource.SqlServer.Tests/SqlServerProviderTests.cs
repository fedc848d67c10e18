using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.SqlServer;
using GrapeCity.Enterprise.Data.DataSource.SqlServer.Internal;
using Npgsql;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.SqlServer.Tests
{
    /// <summary>
    /// SQL Server can't be had here: what needs no server is tested, and the schema unifier reads
    /// the schema tables of the PostgreSQL that .ci/run starts (127.0.0.1:5432, postgres/postgres).
    /// </summary>
    public class SqlServerProviderTests
    {
        /// <summary>
        /// Exposes the protected ConvertArrayParameter so the expansion can be run directly.
        /// </summary>
        private class ProbeCommand : GcSqlCommand
        {
            public void Convert() => ConvertArrayParameter();
        }

        [Fact]
        public void ProviderInfo_QuotesNamesAndBuildsPreviewSql()
        {
            var info = typeof(GcSqlConnection).GetCustomAttribute<ProviderInfoAttributeAttribute>().ProviderInfo;
            // A closing bracket inside a name is doubled, and a null schema drops the schema part.
            Assert.Equal("[dbo].[a]]b]", info.FuncQuoteTableName("dbo", "a]b"));
            Assert.Equal("[t]", info.FuncQuoteTableName(null, "t"));
            Assert.Equal(("@id", "@id"), info.FuncQuoteParameter("id"));
            Assert.Equal("CONCAT(a,b)", info.FuncStrConcate("a", "b"));
            // Two preview forms are returned: TOP and OFFSET/FETCH.
            Assert.Equal(new[] { "select top(5) * from [dbo].[t]", "select * from [dbo].[t] order by 1 offset 0 rows fetch next 5 rows only" },
                info.FuncGetTablePreviewSql("dbo", "t", 5));
            Assert.Equal("select top(5)* from (select 1) TMP", info.FuncGetPreviewSql("select 1", 5).Single());
        }

        [Fact]
        public void GcSqlCommand_ExpandsArrayParameterOnEveryRun()
        {
            var command = new ProbeCommand { CommandText = "select * from t where id in (@ids) and name = @name" };
            command.Parameters.Add(new GCDbParameter("@ids", new[] { 1, 2, 3 }));
            // The name is given without "@" yet still matches "@name" in the text, which is left
            // unchanged.
            command.Parameters.Add(new GCDbParameter("name", "x"));
            // Converting twice checks that each run starts from the original text and parameters.
            // Otherwise the second run would see six parameters or already-expanded text.
            for (int run = 0; run < 2; run++)
            {
                command.Convert();
                var inner = command.UnderlyingCommand;
                var names = inner.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName).ToList();
                Assert.Equal(4, names.Count);
                // The generated names are not fixed, so they are read back from the parameters.
                Assert.Equal($"select * from t where id in ({names[0]},{names[1]},{names[2]}) and name = @name", inner.CommandText);
                Assert.Equal(new object[] { 1, 2, 3, "x" }, inner.Parameters.Cast<SqlParameter>().Select(p => p.Value));
            }
        }

        [Fact]
        public void SchemaUnifier_KeepsBaseTablesAndViews()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // "if not exists" and "or replace" let the test rerun against the same
                    // database.
                    command.CommandText = "create table if not exists gc_unify_t (id int); create or replace view gc_unify_v as select id from gc_unify_t";
                    command.ExecuteNonQuery();
                }
                var unifier = new SqlSchemaUnifier();
                var tables = unifier.UnifySchema(connection, "tables", null);
                Assert.Equal(new[] { "TableSchema", "TableName" }, tables.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["TableName"] == "gc_unify_t" && (string)r["TableSchema"] == "public");
                // Views must not appear among the base tables.
                Assert.DoesNotContain(tables.Rows.Cast<DataRow>(), r => (string)r["TableName"] == "gc_unify_v");
                Assert.Contains(unifier.UnifySchema(connection, "views", null).Rows.Cast<DataRow>(), r => (string)r["TableName"] == "gc_unify_v");
                // A collection name the unifier does not handle throws GcException.
                Assert.Throws<GrapeCity.Data.DataSource.Common.Abstraction.Exceptions.GcException>(() => unifier.UnifySchema(connection, "foreignkeys", null));
            }
        }
    }
}
