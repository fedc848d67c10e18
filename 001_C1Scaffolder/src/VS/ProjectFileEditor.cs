/*
 * Changes project dependencies for the scaffolder. AddReferenceAssembly installs missing NuGet
 * packages through the Visual Studio NuGet services. AddLicenselicxFile registers a file as
 * Content in the project file's XML. GetCurrentVersion produces the version string that
 * FileEditor.AddPackages writes into packages.config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using C1.Scaffolder.VS;
using EnvDTE;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Shell;
using C1.Scaffolder.Scaffolders;
using C1.Web.Mvc.Services;
using NuGet.VisualStudio;

namespace C1.Scaffolder.VS
{
    internal class ProjectFileEditor
    {
        public static void AddReferenceAssembly(IServiceProvider serviceProvider, IEnumerable<string> assemblies)
        {
            var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;

            var project = (MvcProject)scaffolderDescriptor.View.ProjectItem.Project;

            try
            {
                var componentModel = (IComponentModel)Package.GetGlobalService(typeof(SComponentModel));
                var installerServices = componentModel.GetService<IVsPackageInstallerServices>();

                foreach (var asb in assemblies)
                {
                    var packageId = asb;
                    // Each name is used as a NuGet package id, and packages that are already
                    // installed are skipped.
                    if (installerServices.IsPackageInstalled(project.Source, packageId))
                    {
                        continue;
                    }

                    var installer = componentModel.GetService<IVsPackageInstaller>();
                    // A null source and version leave the choice to NuGet's defaults, and
                    // dependencies are installed as well.
                    installer.InstallPackage(null, project.Source, packageId, (System.Version)null, false);
                }

                if (project.IsAspNetCore && project.EntityFrameworkCoreVersion >= new Version(3, 0))
                {
                    // missing "System.Data.SqlClient" in .NET Core 3.x
                    var packageId = "System.Data.SqlClient";
                    if (!installerServices.IsPackageInstalled(project.Source, packageId))
                    {
                        var installer = componentModel.GetService<IVsPackageInstaller>();
                        installer.InstallPackage(null, project.Source, packageId, (System.Version)null, false);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the method silently, so packages after the one that failed
                // are not attempted.
                return;
            }
        }

        public static void AddLicenselicxFile(MvcProject project, string licenseFilePath)
        {
            var stream = new StreamReader(project.ProjectFile);
            var doc = XDocument.Load(stream);
            // The reader is closed before the same file is written back.
            stream.Close();

            // Matching on local-name finds the Project root whether or not it carries the MSBuild
            // XML namespace.
            var projectNode = doc.XPathSelectElement("/child::node()[local-name()='Project']");
            if (projectNode != null)
            {
                var itemGroupNode = new XElement("ItemGroup");
                // The new elements take the root's namespace; otherwise they would be serialized
                // with an empty xmlns.
                itemGroupNode.Name = projectNode.Name.Namespace + itemGroupNode.Name.LocalName;

                // A new ItemGroup is appended on every call, even when the file is already
                // included.
                projectNode.Add(itemGroupNode);

                var attr = new XAttribute("Include", licenseFilePath);
                var contentNode = new XElement("Content", attr);
                // ensure same namespace as 'ItemGroup'
                contentNode.Name = itemGroupNode.Name.Namespace + contentNode.Name.LocalName;

                itemGroupNode.Add(contentNode);

                var contentText = new EncodedStringWriter(doc.Declaration != null ? doc.Declaration.Encoding : null);
                doc.Save(contentText);
                FileEditor.ReplaceAllText(project.ProjectFile, contentText.ToString());
            }
        }

        public static string GetCurrentVersion(bool isAspNetCore)
        {
            var version = new Version("4.5.20203.296");

            // Only the major part changes: false gives "4.5.20203.296" and true gives
            // "1.5.20203.296".
            var result = new Version(isAspNetCore ? 1 : 4, version.Minor, version.Build, version.Revision);
            return result.ToString();
        }
    }
}
