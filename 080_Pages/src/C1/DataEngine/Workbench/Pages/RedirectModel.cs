/*
 * Opens an absolute http or https URL through Electron's shell. Every request, valid or not, ends
 * with a redirect to Index.
 */
using System;
using System.Threading.Tasks;
using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    public class RedirectModel : PageModel
    {
        public async Task<IActionResult> OnGetAsync(string url)
        {
            // Relative URLs and other schemes such as file fail this test.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                await Electron.Shell.OpenExternalAsync(uri.AbsoluteUri);
            }
            return RedirectToPage("Index");
        }
    }
}
