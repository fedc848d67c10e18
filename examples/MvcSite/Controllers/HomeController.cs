using System.Web.Mvc;
using MvcSite.Models;

namespace MvcSite.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Grid()
        {
            // Both actions pass the same fixed list; only the view differs.
            return View(Product.All());
        }

        public ActionResult MultiRow()
        {
            return View(Product.All());
        }
    }
}
