using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using C1.DataEngine;
using C1.FlexPivot;
using Npgsql;
using Xunit;

namespace C1.DataEngine.Workbench.Tests
{
    /// <summary>
    /// The workbench's jobs through HTTP on loopback, with the stand-in Electron host.
    /// </summary>
    public class WorkbenchTests : IClassFixture<WorkbenchFixture>
    {
        private readonly WorkbenchFixture _app;

        public WorkbenchTests(WorkbenchFixture app)
        {
            _app = app;
        }

        private JsonElement Json(string url) => JsonDocument.Parse(_app.Get(url)).RootElement;

        /// <summary>
        /// Gives the status code's name, so callers compare it with "OK" or "InternalServerError".
        /// </summary>
        private string Query(string name, string columns) =>
            _app.Send(HttpMethod.Post, "/QueryData", $"{{\"name\":\"{name}\",\"columns\":{columns}}}").StatusCode.ToString();

        [Fact]
        public void Workspace_FolderDialogOpensFolder_ListsTablesAndQueries()
        {
            _app.Import("listed", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            Assert.Equal("OK", Query("listedq", "[{\"table\":\"listed\",\"column\":\"id\"}]"));

            var dialog = _app.Client.GetAsync("/Workspace").Result;
            // Without a path, the host's folder dialog answers, and it always picks the fixture's
            // folder.
            Assert.Equal("/Workspace?path=" + Uri.EscapeDataString(_app.Folder), dialog.Headers.Location.OriginalString);
            var page = _app.Get(dialog.Headers.Location.OriginalString);
            Assert.Contains(">listed</a>", page);
            Assert.Contains(">listedq</a>", page);
            // The host logs this line when the app sets the window's represented file to the
            // opened folder.
            Assert.Contains("representedFilename " + _app.Folder, _app.HostOutput);

            var missing = _app.Client.GetAsync("/Workspace?path=" + Uri.EscapeDataString(_app.Folder + "-none")).Result;
            // A folder that doesn't exist sends the client back to the start page.
            Assert.StartsWith("/?path=", missing.Headers.Location.OriginalString);
            // The fixture is shared by all tests in this class, so the real folder is reopened for
            // the tests that follow.
            _app.Client.GetAsync("/Workspace?path=" + Uri.EscapeDataString(_app.Folder)).Result.EnsureSuccessStatusCode();
        }

        [Fact]
        public void Import_JsonAndCsv_RowsSortedAndLimited()
        {
            _app.Import("orders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            // Amounts 10.5, 3, 7 and 1 sorted descending and cut to two give 10.5 and 7.
            var rows = Json("/TableData?name=orders&sort=amount&ascending=false&limit=2");
            Assert.Equal(new[] { 10.5, 7 }, rows.EnumerateArray().Select(r => r.GetProperty("amount").GetDouble()));
            // With no limit, all four rows come back.
            Assert.Equal(4, Json("/TableData?name=orders").GetArrayLength());

            // The SQL runs against the CSV, so only bob's row is kept.
            _app.Import("customers", "csv", "URI=customers.csv", "select * from DefaultTable where customer = 'bob'");
            var bob = Json("/TableData?name=customers")[0];
            // The doubled quotes inside the quoted field become one quote each, and the comma
            // stays in the value.
            Assert.Equal("Rome, \"IT\"", bob.GetProperty("city").GetString());
            // The empty last field reads as null, not as an empty string.
            Assert.Equal(JsonValueKind.Null, bob.GetProperty("since").ValueKind);
        }

        [Fact]
        public void Import_SqlServerSource_FailsWithNoServer()
        {
            // Port 1 with a two-second connect timeout makes the failure come quickly.
            var sql = "{\"name\":\"s\",\"provider\":\"sql\",\"connectionString\":\"Server=127.0.0.1,1;Connect Timeout=2\",\"commandText\":\"select 1\"}";
            Assert.Equal(HttpStatusCode.InternalServerError, _app.Send(HttpMethod.Post, "/TableData", sql).StatusCode);
            // A failed import leaves no table behind.
            Assert.Equal("null", _app.Get("/TableData?name=s"));
        }

        [Fact]
        public void DbConnector_ImportsFromPostgreSql_UpToTheLimit()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "select * from (values (1, 'a'), (2, null), (3, 'c')) as t(id, name) order by id";
                var workspace = new Workspace();
                workspace.Init(Directory.CreateTempSubdirectory("pg").FullName);
                // A limit of 2 keeps ids 1 and 2 of the three rows. The order by id fixes which
                // two.
                new DbConnector(workspace, connection, command).GetData("pg", 2);
                var data = workspace.GetTableData("pg", 0);
                Assert.Equal(new[] { "System.Int32", "System.String" }, data.Columns.Select(c => c.DataType));
                Assert.Equal(new[] { new object[] { 1, "a" }, new object[] { 2, null } }, data.Rows);
            }
        }

        [Fact]
        public void Query_JoinsTablesByCommonColumn_AndAggregates()
        {
            _app.Import("qorders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            _app.Import("qcustomers", "csv", "URI=customers.csv");
            // Oslo is ann: 10.5 + 7 = 17.5 over 2 orders. The Rome city is bob: 3 over 1 order.
            Assert.Equal("OK", Query("bycity", "[{\"table\":\"qcustomers\",\"column\":\"city\"},{\"table\":\"qorders\",\"column\":\"amount\",\"op\":\"sum\",\"alias\":\"total\"}," +
                "{\"table\":\"qorders\",\"column\":\"id\",\"op\":\"count\",\"alias\":\"n\"}]"));
            // Sorted by total ascending, so Rome (3) comes before Oslo (17.5).
            var rows = Json("/TableData?name=bycity&sort=total").EnumerateArray().Select(r => $"{r.GetProperty("city")} {r.GetProperty("total")} {r.GetProperty("n")}");
            // Order 4's customer "cy" has no row in qcustomers, so the join leaves it out.
            Assert.Equal(new[] { "Rome, \"IT\" 3 1", "Oslo 17.5 2" }, rows);
            // A column the table lacks fails the query with a server error.
            Assert.Equal("InternalServerError", Query("bad", "[{\"table\":\"qorders\",\"column\":\"nope\"}]"));
        }

        [Fact]
        public void Metadata_ListsColumnsAndQueryDefinitions()
        {
            _app.Import("morders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            Query("mq", "[{\"table\":\"morders\",\"column\":\"customer\"}]");
            var metadata = Json("/Metadata");
            var table = metadata.GetProperty("baseTables").EnumerateArray().Single(t => t.GetProperty("name").GetString() == "morders");
            // Whole JSON numbers come in as Int64 and fractional ones as Double.
            Assert.Equal("id System.Int64,customer System.String,amount System.Double",
                string.Join(",", table.GetProperty("columns").EnumerateArray().Select(c => $"{c.GetProperty("name")} {c.GetProperty("dataType")}")));
            var query = metadata.GetProperty("queries").EnumerateArray().Single(t => t.GetProperty("name").GetString() == "mq");
            Assert.Equal("morders", query.GetProperty("query").GetProperty("columns")[0].GetProperty("table").GetString());
        }

        [Fact]
        public void Delete_RemovesTableAndQuery()
        {
            _app.Import("dorders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            Query("dq", "[{\"table\":\"dorders\",\"column\":\"id\"}]");
            Assert.Equal(HttpStatusCode.OK, _app.Send(HttpMethod.Delete, "/TableData", "{\"name\":\"dorders\"}").StatusCode);
            Assert.Equal(HttpStatusCode.OK, _app.Send(HttpMethod.Delete, "/TableData", "{\"name\":\"dq\"}").StatusCode);
            Assert.Equal("null", _app.Get("/TableData?name=dorders"));
            Assert.Equal("null", _app.Get("/TableData?name=dq"));
            // Deleting a table also removes its rows file from the folder.
            Assert.False(File.Exists(Path.Combine(_app.Folder, "dorders.rows.json")));
        }

        [Fact]
        public void FlexPivot_ConnectsToImportedTable_AndPivotsIt()
        {
            _app.Import("porders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            var workspace = new Workspace();
            // A second Workspace on the same folder sees the import, so imports are saved to disk.
            workspace.Init(_app.Folder);
            var engine = new C1FlexPivotEngine { Workspace = workspace, ShowKeyColumns = false, DataEngineViewLimit = 2 };
            engine.ConnectDataEngine("porders");
            engine.RowFields.Add("customer");
            engine.ValueFields.Add("amount");
            var rows = engine.FlexPivotTable.Rows.Cast<DataRow>();
            // The last row is the grand total, with an empty key.
            Assert.Equal(new[] { "ann", "bob", "cy", "" }, rows.Select(r => string.Join("/", engine.GetFlexPivotKey(r).Values)));
            // Per customer: ann 17.5, bob 3, cy 1. Grand total 17.5 + 3 + 1 = 21.5.
            Assert.Equal(new[] { 17.5, 3, 1, 21.5 }, rows.Select(r => (double)r[0]));
            // DataEngineViewLimit caps the view at 2 rows, though the table has 4.
            Assert.Equal(2, engine.DataEngineView.Count);
        }

        [Fact]
        public void FlexPivot_ConnectsToQueryByName_RefusesOtherNames()
        {
            _app.Import("fqorders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            Query("fq", "[{\"table\":\"fqorders\",\"column\":\"customer\"},{\"table\":\"fqorders\",\"column\":\"amount\",\"op\":\"sum\",\"alias\":\"total\"}]");
            var workspace = new Workspace();
            workspace.Init(_app.Folder);
            var engine = new C1FlexPivotEngine { Workspace = workspace };
            engine.ConnectDataEngine("fq");
            Assert.Equal(new[] { "customer", "total" }, engine.Fields.Select(f => f.Name));
            // An unknown name throws instead of connecting.
            Assert.Throws<ArgumentOutOfRangeException>(() => engine.ConnectDataEngine("nope"));
            // Null disconnects the engine and clears its fields.
            engine.ConnectDataEngine(null);
            Assert.False(engine.IsDataEngineConnected);
            Assert.Empty(engine.Fields);
        }

        [Fact]
        public void Redirect_AsksHostToOpenHttpUrlsOnly()
        {
            var response = _app.Client.GetAsync("/Redirect?url=" + Uri.EscapeDataString("https://example.com/docs")).Result;
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // A file URL must never reach the host. The response is only disposed.
            _app.Client.GetAsync("/Redirect?url=" + Uri.EscapeDataString("file:///etc/passwd")).Result.Dispose();
            // Host output arrives asynchronously, so this waits up to five seconds for the line.
            System.Threading.SpinWait.SpinUntil(() => _app.HostOutput.Contains("openExternal https://example.com/docs"), 5000);
            Assert.Contains("openExternal https://example.com/docs", _app.HostOutput);
            Assert.DoesNotContain(_app.HostOutput, l => l.Contains("file:"));
        }

        [Fact]
        public void Rules_SortErrors_AndMetadataWrittenOutsideIsReread()
        {
            _app.Import("rorders", "json", "URI=orders.json;JSONPATH=$.orders[*]");
            // An unknown sort column gives an error status, which GetStringAsync turns into
            // HttpRequestException.
            Assert.Throws<HttpRequestException>(() => _app.Get("/TableData?name=rorders&sort=nope"));

            var other = new Workspace();
            other.Init(_app.Folder);
            // Cleared and saved by another Workspace, outside the app.
            other.Clear("rorders", ClearFileType.All);
            other.Save();
            // The app reads the metadata again, so the table is gone on the next request.
            Assert.Equal("null", _app.Get("/TableData?name=rorders"));
        }
    }
}
