using System.Collections.Generic;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// A controller (or a Razor page's model) and its actions.
    /// </summary>
    internal interface IControllerDescriptor
    {
        /// <summary>
        /// The name without the "Controller" (or page model's "Model") suffix, as views name it.
        /// </summary>
        string Name { get; }

        string FullName { get; }

        IEnumerable<IActionDescriptor> Actions { get; }
    }
}
