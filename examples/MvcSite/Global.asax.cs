using System.Web.Mvc;
using System.Web.Routing;

namespace MvcSite
{
    /// <summary>
    /// The site: /Home/Grid shows the TransposedGrid, /Home/MultiRow the TransposedMultiRow.
    /// </summary>
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Grid" });
        }
    }
}
