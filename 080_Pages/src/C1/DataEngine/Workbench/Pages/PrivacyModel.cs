/*
 * A page model whose GET handler does no work.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace C1.DataEngine.Workbench.Pages
{
    public class PrivacyModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
