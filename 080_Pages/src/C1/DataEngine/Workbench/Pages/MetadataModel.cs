/*
 * Returns the workspace metadata as JSON after reopening the workspace at its current path. When
 * no path is set, the body is JSON null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    public class MetadataModel : PageModel
    {
        public async Task<JsonResult> OnGetAsync()
        {
            var path = Program.Workspace.Path;
            if (!(string.IsNullOrEmpty(path)))
            {
                // Disposing and then initializing on the same path reloads the workspace before
                // metadata.xml is read.
                Program.Workspace.Dispose();
                Program.Workspace.Init(path);
                var metadata = await Metadata.Load(Path.Combine(path, "metadata.xml"));
                return new JsonResult(metadata);
            }
            return new JsonResult(null);
        }
    }
}
