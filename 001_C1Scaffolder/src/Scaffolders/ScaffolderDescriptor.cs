using System.Collections.Generic;
using C1.Scaffolder.VS;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.Scaffolders
{
    /// <summary>
    /// The targets of one scaffolding run, filled by the code generator before the snippets are applied.
    /// </summary>
    internal class ScaffolderDescriptor : IScaffolderDescriptor
    {
        /// <summary>
        /// True when the control goes into the view that is open in the editor.
        /// </summary>
        public bool IsInsert { get; set; }

        /// <summary>
        /// True when the control replaces one found in the view: its markup goes where the old one was.
        /// </summary>
        public bool IsUpdate { get; set; }

        public bool ShouldSerializeGenericParameter { get; set; }

        public MvcProjectItem ControllerItem { get; set; }

        public IControllerDescriptor Controller { get; set; }

        public IActionDescriptor Action { get; set; }

        public IViewDescriptor View { get; set; }

        public IDictionary<string, object> TemplateParameters { get; set; }
    }
}
