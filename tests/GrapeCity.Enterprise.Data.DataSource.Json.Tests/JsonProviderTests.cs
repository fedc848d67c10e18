using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using GrapeCity.Enterprise.Data.DataSource.Common.Schema;
using Xunit;

namespace GrapeCity.Enterprise.Data.DataSource.Json.Tests
{
    public class JsonProviderTests
    {
        /// <summary>
        /// Four rows. Only ann and bob have tags, and ann's boss is null.
        /// </summary>
        private const string Staff = "{\"staff\":[" +
            "{\"id\":1,\"name\":\"ann\",\"dept\":\"x\",\"boss\":null,\"pay\":10,\"home\":{\"city\":\"Oslo\"},\"tags\":[\"a\",\"b\"]}," +
            "{\"id\":2,\"name\":\"bob\",\"dept\":\"x\",\"boss\":1,\"pay\":20,\"home\":{\"city\":\"Rome\"},\"tags\":[\"c\"]}," +
            "{\"id\":3,\"name\":\"cy\",\"dept\":\"y\",\"boss\":1,\"pay\":5,\"home\":{\"city\":\"Oslo\"}}," +
            "{\"id\":4,\"name\":\"di\",\"dept\":\"y\",\"boss\":3,\"pay\":7,\"home\":{\"city\":\"Bonn\"}}]}";

        private static string Embedded(string json, string extra = "")
        {
            // The builder quotes the JSON so its braces and quotes survive parsing. Extra text is
            // appended raw, so it must start with ';'.
            return new DbConnectionStringBuilder { ["EmbeddedData"] = json, ["JSONPATH"] = "$.staff[*]" }.ConnectionString + extra;
        }

        private static List<object[]> Query(string connectionString, string sql, params (string, object)[] parameters)
        {
            using (var connection = new GcJsonConnection(connectionString))
            {
                connection.Open();
                return Query(connection, sql, parameters);
            }
        }

        private static List<object[]> Query(GcJsonConnection connection, string sql, params (string, object)[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
                command.Parameters.Add(new GCDbParameter(name, value));
            var rows = new List<object[]>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
            }
            return rows;
        }

        [Fact]
        public void Select_FromFileEmbeddedTextAndUrl_FlattensNestedValues()
        {
            // Nested fields flatten as parent_child and array items as name_index. pay >= 7 keeps
            // ann, bob and di. Sorting by name descending gives di, bob, ann, and limit 2 keeps di
            // and bob. di has no tags, so tags_0 is DBNull.
            const string sql = "select name, home_city, tags_0 from DefaultTable where pay >= 7 order by name desc limit 2";
            var expected = new[] { new object[] { "di", "Bonn", DBNull.Value }, new object[] { "bob", "Rome", "c" } };
            Assert.Equal(expected, Query(Embedded(Staff), sql));

            var file = Path.GetTempFileName();
            File.WriteAllText(file, Staff);
            Assert.Equal(expected, Query($"URI={file};JSONPATH=$.staff[*]", sql));

            var port = ((Func<int>)(() => { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); var p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }))();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                // This server answers a single request only.
                Task.Run(() =>
                {
                    var context = listener.GetContext();
                    var bytes = Encoding.UTF8.GetBytes(Staff);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                Assert.Equal(expected, Query($"URI=http://127.0.0.1:{port}/staff.json;JSONPATH=$.staff[*]", sql));
            }
        }

        [Fact]
        public void Select_GroupDistinctUnionSubqueryJoinAndParameters()
        {
            var cs = Embedded(Staff);
            // Dept x: 10 + 20 = 30 > 13, count 2, average 15.0. Dept y: 5 + 7 = 12, so it is
            // dropped. Integer results come back as long.
            Assert.Equal(new[] { new object[] { "x", 2L, 30L, 15.0, "ann", 20L } },
                Query(cs, "select dept, count(*) n, sum(pay), avg(pay), min(name), max(pay) from DefaultTable group by dept having sum(pay) > 13"));
            Assert.Equal(new[] { new object[] { "x" }, new object[] { "y" } }, Query(cs, "select distinct dept from DefaultTable order by dept"));
            // The union all repeats ann, so rows are deduplicated before comparing. Only the set
            // ann, bob, cy is checked.
            Assert.Equal(new[] { "ann", "bob", "cy" },
                Query(cs, "select name from DefaultTable where dept = 'x' union select name from DefaultTable where pay < 6 union all select name from DefaultTable where id = 1")
                    .Select(r => (string)r[0]).Distinct().OrderBy(n => n));
            // Doubled pay is 20, 40, 10 and 14. Only bob's 40 exceeds 25.
            Assert.Equal(new[] { new object[] { "bob", 40L } }, Query(cs, "select t.name, t.p2 from (select name, pay * 2 p2 from DefaultTable) t where t.p2 > 25"));
            // The inner join drops ann, whose boss is null.
            Assert.Equal(new[] { new object[] { "bob", "ann" }, new object[] { "cy", "ann" }, new object[] { "di", "cy" } },
                Query(cs, "select e.name, b.name from DefaultTable e join DefaultTable b on e.boss = b.id order by e.id"));
            Assert.Equal(new object[] { "ann", DBNull.Value },
                Query(cs, "select e.name, b.name from DefaultTable e left join DefaultTable b on e.boss = b.id order by e.id")[0]);
            // The long array expands inside IN. From ids 2, 3 and 4, cy fails pay > 6 (pay 5),
            // leaving bob and di.
            Assert.Equal(new[] { new object[] { "bob" }, new object[] { "di" } },
                Query(cs, "select name from DefaultTable where id in (@ids) and pay > @min order by id", ("@ids", new long[] { 2, 3, 4 }), ("@min", 6)));
        }

        [Fact]
        public void Select_ExpressionsAndFunctions()
        {
            var row = Query(Embedded(Staff), "select case when pay >= 10 then 'hi' else 'lo' end, upper(name) || '!', pay between 5 and 7, "
                + "coalesce(boss, -1), concat(name, null), round(pay / 3.0, 2), name like 'A%' from DefaultTable where id = 1").Single();
            // For ann, pay 10 gives 'hi' and is not between 5 and 7. A null boss gives -1. concat
            // with null gives DBNull. 10 / 3.0 rounds to 3.33. 'A%' matches "ann", so LIKE here
            // ignores case.
            Assert.Equal(new object[] { "hi", "ANN!", false, -1L, DBNull.Value, 3.33, true }, row);
        }

        [Fact]
        public void Query_ParserRefusesBadSqlWithItsCode()
        {
            var error = Assert.Throws<GcException>(() => Query(Embedded(Staff), "select name from DefaultTable where"));
            Assert.Equal(GcErrorCode.SqlSyntaxError, error.ErrorCode);
            // An unknown table passes parsing but fails at execution. The outer code wraps the
            // inner InputTableNotFound code.
            var missing = Assert.Throws<GcException>(() => Query(Embedded(Staff), "select * from Other"));
            Assert.Equal(GcErrorCode.ExecutePrimitiveSqlFailed, missing.ErrorCode);
            Assert.Equal(GcErrorCode.Data_Common_ExpressionRunner_InputTableNotFound, ((GcException)missing.InnerException).ErrorCode);
        }

        [Fact]
        public void PartialOpen_ReadsTheRestOnFirstQuery()
        {
            // With SchemaInferPolicy=2 the first query must still return all 4 rows.
            Assert.Equal(4, Query(Embedded(Staff, ";SchemaInferPolicy=2"), "select id from DefaultTable").Count);
        }

        [Fact]
        public void GetSchema_TablesColumnsAndUnifiedWithPaths()
        {
            using (var connection = new GcJsonConnection(Embedded(Staff)))
            {
                connection.Open();
                Assert.Equal("DefaultTable", connection.GetSchema("tables").Rows[0]["TableName"]);
                var columns = connection.GetSchema("columns").Rows.Cast<DataRow>().ToDictionary(r => (string)r["ColumnName"], r => (Type)r["DataType"]);
                Assert.Equal(typeof(long), columns["pay"]);
                // tags_1 exists only because ann has two tags.
                Assert.Equal(typeof(string), columns["tags_1"]);

                var unified = (IGetUnifiedSchema)connection;
                Assert.Equal("DefaultTable", unified.GetSchema().Rows[0]["TableName"]);
                // The fourth restriction slot is unused; the third one names the table. Path keeps
                // the dotted JSON path of the flattened column.
                var city = unified.GetSchema("columns", new[] { null, null, "DefaultTable", null }).Rows.Cast<DataRow>().Single(r => (string)r["ColumnName"] == "home_city");
                Assert.Equal("home.city", city["Path"]);
                Assert.Equal("DefaultTable", city["TableName"]);
                Assert.Equal(0, unified.GetSchema("subcolumns").Rows.Count);
                // Restriction values on tables are refused with their own code.
                Assert.Equal(GcErrorCode.RestrictionValueIsNotSupported,
                    Assert.Throws<GcException>(() => connection.GetSchema("tables", new[] { "Other" })).ErrorCode);
            }
        }

        [Fact]
        public void Cache_KeysResultsByTextAndParameters()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, Staff);
            var cs = $"URI={file};JSONPATH=$.staff[*];Use Cache=true;Cache Expiration Mode=Sliding;Cache Expiration=5";
            Assert.Equal("ann", Query(cs, "select name from DefaultTable where id = @id", ("@id", 1)).Single()[0]);
            // Rewriting the file shows which queries come from the cache. A hit returns the old
            // names; a miss reads ann2, bob2, cy2.
            File.WriteAllText(file, Staff.Replace("ann", "ann2").Replace("bob", "bob2").Replace("cy", "cy2"));
            using (var connection = new GcJsonConnection(cs))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "select name from DefaultTable where id = @id";
                var parameter = new GCDbParameter("@id", 1);
                command.Parameters.Add(parameter);
                // Same text and same @id value, so this is a cache hit and returns "ann", not
                // "ann2".
                Assert.Equal("ann", command.ExecuteScalar());
                parameter.Value = 2;
                // A new parameter value means a new key, so this reads the rewritten file.
                Assert.Equal("bob2", command.ExecuteScalar());
                command.CommandText = "select name from DefaultTable where id = @id + 1";
                // A changed text is also a miss. 2 + 1 = 3 returns cy2.
                Assert.Equal("cy2", command.ExecuteScalar());
            }
            var absolute = new GcJsonConnection(Embedded(Staff, ";Use Cache=true;Cache Expiration Mode=Absolute"));
            absolute.Open();
            // Absolute mode without Cache Expiration fails when CommandText is assigned, not when
            // the connection opens.
            var error = Assert.Throws<GcException>(() => absolute.CreateCommand().CommandText = "select name from DefaultTable");
            Assert.Equal(GcErrorCode.MissedSettingValue, error.ErrorCode);
        }

        [Fact]
        public void ProviderInfo_PreviewSqlSetsTheLimit()
        {
            var info = typeof(GcJsonConnection).GetCustomAttribute<ProviderInfoAttributeAttribute>().ProviderInfo;
            // A larger limit is capped at 100, a smaller one is kept, and a missing one is
            // appended. Text that fails to parse gives no preview.
            Assert.Equal("select * from t limit 100", info.FuncGetPreviewSql("select * from t limit 500", 100).Single());
            Assert.Equal("select * from t limit 20", info.FuncGetPreviewSql("select * from t limit 20", 100).Single());
            Assert.Equal("select * from t limit 100", info.FuncGetPreviewSql("select * from t", 100).Single());
            Assert.Empty(info.FuncGetPreviewSql("not sql", 100));
            Assert.Equal(new[] { "select * from [DefaultTable] limit 10" }, info.FuncGetTablePreviewSql(null, "DefaultTable", 10));
            // Only URL sources are refused for import into the local database; embedded data is
            // allowed.
            Assert.False(info.FuncCanImportToLocalDb("URI=http://127.0.0.1/a.json"));
            Assert.True(info.FuncCanImportToLocalDb("EmbeddedData=[]"));
        }
    }
}
