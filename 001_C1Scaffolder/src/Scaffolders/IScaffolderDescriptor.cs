using System.Collections.Generic;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Scaffolders
{
    /// <summary>
    /// What one scaffolding run writes to: the view, the controller and its action.
    /// </summary>
    internal interface IScaffolderDescriptor
    {
        bool IsInsert { get; }

        IViewDescriptor View { get; }

        IControllerDescriptor Controller { get; }

        MvcProjectItem ControllerItem { get; }
    }
}
