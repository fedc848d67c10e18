using System;
using C1.Web.Mvc;

namespace C1.Scaffolder.Models.Dashboard
{
    /// <summary>
    /// The options of a DashboardLayout control: its layout and the layout's groups and tiles.
    /// </summary>
    internal class DashboardOptionsModel : ControlOptionsModel
    {
        public DashboardOptionsModel(IServiceProvider serviceProvider, DashboardLayout dashboard)
            : base(serviceProvider, dashboard)
        {
        }

        public DashboardLayout Dashboard
        {
            get { return (DashboardLayout)Component; }
        }
    }
}
