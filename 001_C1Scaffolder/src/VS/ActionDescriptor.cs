using C1.Web.Mvc.Services;

namespace C1.Scaffolder.VS
{
    /// <summary>
    /// An action method and the file of the controller that holds it.
    /// </summary>
    internal class ActionDescriptor : IActionDescriptor
    {
        public ActionDescriptor(string name, MvcProjectItem projectItem)
        {
            Name = name;
            ProjectItem = projectItem;
        }

        public string Name { get; private set; }

        public MvcProjectItem ProjectItem { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
