using C1.Scaffolder.VS;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// An action method of a controller, and the file that holds it.
    /// </summary>
    internal interface IActionDescriptor
    {
        string Name { get; }

        MvcProjectItem ProjectItem { get; }
    }
}
