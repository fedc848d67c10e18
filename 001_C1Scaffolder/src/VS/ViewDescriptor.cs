/*
 * Derives the controller, action and area a view belongs to from its file path, for use by
 * MvcProject.GetController.
 */
using System;
using System.IO;
using C1.Scaffolder.VS;
using EnvDTE;
using C1.Scaffolder.Extensions;

namespace C1.Scaffolder.VS
{
    internal class ViewDescriptor : IViewDescriptor
    {
        public ViewDescriptor(MvcProjectItem mvcProjectItem)
        {
            ProjectItem = mvcProjectItem;
            Name = Path.GetFileNameWithoutExtension(ProjectItem.FileName);

            // For Razor Pages the page stands in for the controller: "Index.cshtml" gives
            // controller "Index" and action "OnGet".
            if (mvcProjectItem.Project.IsRazorPages)
            {
                ControllerName = Name;

                ActionName = "OnGet";
            }
            else
            {
                // For MVC the parent folder is the controller: "Views/Home/About.cshtml" gives
                // controller "Home" and action "About".
                ControllerName = Path.GetFileName(Path.GetDirectoryName(ProjectItem.FullName));
                ActionName = Name;
            }

            if (ProjectItem.RelativeName.StartsWith("areas", StringComparison.OrdinalIgnoreCase))
            {
                // "Areas/Admin/Views/Home/Index.cshtml" gives "Admin"; outside an area AreaName
                // stays null.
                AreaName = ProjectItem.RelativeName.Split('/', '\\')[1];
            }
        }

        #region IViewDescriptor Members

        public string Name { get; private set; }

        public MvcProjectItem ProjectItem { get; private set; }

        public string ControllerName { get; private set; }

        public string ActionName { get; private set; }

        public string AreaName { get; private set; }

        #endregion IViewDescriptor Members
    }
}
