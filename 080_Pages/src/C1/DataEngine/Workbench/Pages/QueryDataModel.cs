/*
 * Rebuilds and runs a query posted as JSON, replacing any stored query with the same name. It then
 * saves the workspace and responds 200.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    public class QueryDataModel : PageModel
    {
        public async Task<IActionResult> OnPostAsync([FromBody] RuntimeQuery query)
        {
            await Task.Run(() =>
            {
                // Deleting first lets the new query reuse the old name.
                QueryFactory.Delete(Program.Workspace, query.name);
                dynamic q = QueryFactory.CreateQueryFromRuntimeQuery(Program.Workspace, query);
                q.Query.Execute();
                Program.Workspace.Save();
            });
            return StatusCode(200);
        }
    }
}
