using System.Collections.Generic;
using C1.Scaffolder.VS;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// The project the scaffolder works on: its controllers, and the controller and action of a view.
    /// </summary>
    internal interface IMvcProject
    {
        IControllerDescriptor GetController(IViewDescriptor viewDescriptor, out IActionDescriptor currentAction);

        IEnumerable<IControllerDescriptor> GetControllerDescriptors(string areaName = null);
    }
}
