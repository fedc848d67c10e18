using System;
using System.Collections.Generic;
using System.Linq;
using C1.Web.Mvc.Services;
using EnvDTE;

namespace C1.Scaffolder.VS
{
    /// <summary>
    /// A controller or page model of the project, gathered from all its (partial) code types; its actions are
    /// its public methods.
    /// </summary>
    internal class ControllerDescriptor : IControllerDescriptor
    {
        readonly List<CodeType> _codeTypes = new List<CodeType>();
        readonly MvcProject _project;

        public ControllerDescriptor(CodeType codeType, MvcProject project)
        {
            _project = project;
            FullName = codeType.FullName;
            var suffix = project.IsRazorPages ? "Model" : "Controller";
            Name = codeType.Name.EndsWith(suffix, StringComparison.Ordinal) ? codeType.Name.Substring(0, codeType.Name.Length - suffix.Length) : codeType.Name;
            AddCodeType(codeType);
        }

        public string Name { get; private set; }

        public string FullName { get; private set; }

        public void AddCodeType(CodeType codeType)
        {
            _codeTypes.Add(codeType);
        }

        public IEnumerable<IActionDescriptor> Actions
        {
            get
            {
                return _codeTypes.SelectMany(t => t.Members.OfType<CodeFunction>()
                    .Where(f => f.Access == vsCMAccess.vsCMAccessPublic && f.FunctionKind == vsCMFunction.vsCMFunctionFunction)
                    .Select(f => new ActionDescriptor(f.Name, MvcProjectItem.Get(t.ProjectItem, _project))))
                    .ToList();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
