/*
 * Serves, deletes and imports workspace data for the workbench. GET looks up a name as a base
 * table first and then as a query, optionally sorts the rows, turns them into objects and caps the
 * count. DELETE clears a table's files and drops any query with that name. POST opens a connection
 * for the chosen provider, pulls rows through DbConnector into a named table and saves. Every
 * handler works on the shared Program.Workspace.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using GrapeCity.Enterprise.Data.DataSource.Csv;
using GrapeCity.Enterprise.Data.DataSource.SqlServer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    /// <summary>
    /// The JSON body for POST: the target table name, a provider tag, a connection string and the
    /// command that selects rows.
    /// </summary>
    public class TableImportParameters
    {
        public string Name { get; set; }
        public string Provider { get; set; }
        public string ConnectionString { get; set; }
        public string CommandText { get; set; }
    }

    public class TableDataModel : PageModel
    {
        public JsonResult OnGet(string name, int limit = 0, string sort = null, bool ascending = true)
        {
            JsonResult result = null;
            IDataList data = null;
            // Appends the current tick count, so "sales" becomes "sales" followed by a number,
            // giving ClassFactory a distinct key on each call.
            string key = name + DateTime.Now.Ticks.ToString();

            // Tables are checked before queries, so a table wins when both use the name.
            if (Program.Workspace.TableExists(name))
            {
                data = Program.Workspace.GetTableData(name, 0);
            }
            else if (Program.Workspace.QueryExists(name))
            {
                data = Program.Workspace.GetQueryData(name, 0);
            }

            if (data != null)
            {
                if (sort != null)
                {
                    // The rows are sorted in place before being converted, so the cap below keeps
                    // the first rows in sorted order.
                    DataList.Sort(data, sort, ascending);
                }

                var objs = ClassFactory.CreateFromDataList(data, key);

                // A limit of zero or less means no cap. With 100 rows and a limit of 10, the first
                // 10 are returned. A limit of 100 or more returns all rows.
                if (limit > 0 && limit < objs.Count)
                {
                    result = new JsonResult(objs.GetRange(0, limit));
                }
                else
                {
                    result = new JsonResult(objs);
                }
            }

            // An unknown name gives a JSON null body, not an error status.
            return result ?? new JsonResult(null);
        }

        public async Task<IActionResult> OnDeleteAsync([FromBody] RuntimeQuery query)
        {
            await Task.Run(() =>
            {
                // Only tables have files to clear, but the query delete below runs for any name.
                if (Program.Workspace.TableExists(query.name))
                {
                    Program.Workspace.Clear(query.name, ClearFileType.All);
                }
                QueryFactory.Delete(Program.Workspace, query.name);
                Program.Workspace.Save();
            });
            return StatusCode(200);
        }

        public async Task<IActionResult> OnPostAsync([FromBody] TableImportParameters import)
        {
            await Task.Run(() =>
            {
                // This sets the process-wide current directory, so relative file paths used during
                // the import resolve against the workspace folder.
                Environment.CurrentDirectory = Program.Workspace.Path;
                CreateTable(import);
            });

            return StatusCode(200);
        }

        /// <summary>
        /// Turns the two-character text sequences backslash-r and backslash-n into real
        /// carriage-return and line-feed characters. For example, "a\\nb" becomes "a", a newline,
        /// then "b".
        /// </summary>
        private static string NormalizeLineEndings(string s)
        {
            return s.Replace("\\r", "\r").Replace("\\n", "\n");
        }

        /// <summary>
        /// Picks a connection type from the provider tag, runs the command and stores its rows as
        /// the named table.
        /// </summary>
        private void CreateTable(TableImportParameters import)
        {
            System.Data.Common.DbConnection conn = null;

            var connstr = NormalizeLineEndings(import.ConnectionString);

            // Tags must match exactly, case included. An unknown tag leaves conn null, so nothing
            // is imported, yet the workspace is still saved.
            if (import.Provider == "sql")
            {
                conn = new GcSqlConnection(connstr);
            }

            if (import.Provider == "csv")
            {
                conn = new GcCsvConnection(connstr);
            }

            if (import.Provider == "json")
            {
                conn = new GrapeCity.Enterprise.Data.DataSource.Json.GcJsonConnection(connstr);
            }

            if (import.Provider == "kintone")
            {
                conn = new C1.AdoNet.Kintone.C1KintoneConnection(connstr);
            }

            if (import.Provider == "odata")
            {
                conn = new C1.AdoNet.OData.C1ODataConnection(connstr);
            }

            if (conn != null)
            {
                // The connection is opened here because the command is created from it and
                // DbConnector reads through both.
                conn.Open();
                var comm = conn.CreateCommand();
                comm.CommandText = import.CommandText;
                DbConnector dc = new DbConnector(Program.Workspace, conn, comm);
                dc.GetData(import.Name, 0L);
                conn.Close();
            }

            Program.Workspace.Save();
        }
    }
}
