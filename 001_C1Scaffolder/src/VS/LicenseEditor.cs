/*
 * Adds license entries for the requested assemblies to the licenses.licx file of a non-Core
 * project, creating the file on disk and adding it to the project when either is missing. Entries
 * are written through FileEditor.EnsureLines, so lines already present are not repeated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C1.Scaffolder.VS;
using EnvDTE;
using C1.Scaffolder.Extensions;
using C1.Scaffolder.Scaffolders;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.VS
{
    internal class LicenseEditor
    {
        public static void AddLicenseslicx(IServiceProvider serviceProvider, IEnumerable<string> licenses)
        {
            var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;

            var project = (MvcProject)scaffolderDescriptor.View.ProjectItem.Project;
            // ASP.NET Core projects get no licenses.licx file at all.
            if (project.IsAspNetCore)
            {
                return;
            }

            var item = GetFileLicenselicxItem(serviceProvider);
            // Each entry names a detector type followed by the original name; for "A.FlexSheet"
            // the line is "A.Sheet.LicenseDetector, A.FlexSheet".
            var itemLines = licenses.Select(l => $"{l.Replace("FlexSheet", "Sheet")}.LicenseDetector, {l}");
            FileEditor.EnsureLines(item, itemLines);
        }

        private static ProjectItem GetFileLicenselicxItem(IServiceProvider serviceProvider)
        {
            var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;

            IViewDescriptor activeView = scaffolderDescriptor.View;
            var project = (MvcProject)activeView.ProjectItem.Project;

            var fileName = "licenses.licx";
            // C# projects keep the file under Properties; other projects keep it in the project
            // root.
            var folder = project.IsCs ? "Properties" : "";
            var path = Path.Combine(folder, fileName);
            var filePath = Path.Combine(project.ProjectFolder, path);

            var item = project.Source.ProjectItems.GetProjectItem(path);

            if (item == null)
            {
                if (!File.Exists(filePath))
                {
                    FileEditor.ReplaceAllText(filePath, string.Empty);
                }

                item = project.Source.ProjectItems.AddFromFile(filePath);
            }

            return item;
        }
    }
}
