using System.Collections.Generic;

namespace C1.Web.Mvc.Services
{
    /// <summary>
    /// Collects what a control needs in its controller's code.
    /// </summary>
    internal interface IControllerSnippets
    {
        void AddUsings(IEnumerable<string> namespaces);
    }
}
