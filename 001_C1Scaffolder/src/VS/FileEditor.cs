/*
 * Edits project text files through the Visual Studio automation model and on disk. AddPackages
 * adds to packages.config one package element per requested id not yet listed, with the version
 * from ProjectFileEditor.GetCurrentVersion and a short framework name derived from the target
 * framework moniker. EnsureLines appends only the lines an item lacks. ReplaceAllText clears the
 * read-only flag before writing, and EnsureViewImportsFile uses it to create an empty file before
 * adding that file to the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using C1.Scaffolder.VS;
using EnvDTE;
using C1.Scaffolder.Extensions;
using C1.Scaffolder.Scaffolders;
using C1.Web.Mvc.Services;

namespace C1.Scaffolder.VS
{
    internal class FileEditor
    {
        public static void AddPackages(IServiceProvider serviceProvider, IEnumerable<string> packages)
        {
            var scaffolderDescriptor = serviceProvider.GetService(typeof(IScaffolderDescriptor)) as ScaffolderDescriptor;

            var project = (MvcProject)scaffolderDescriptor.View.ProjectItem.Project;

            var fileName = "packages.config";

            var item = project.Source.ProjectItems.GetProjectItem(fileName);

            // A project without a packages.config item is left unchanged; no file is created.
            if (item != null)
            {
                var stringReader = new StringReader(item.GetAllText());
                var xmlDocument = XDocument.Load(stringReader);
                var packagesNode = xmlDocument.XPathSelectElement("/packages");

                var version = ProjectFileEditor.GetCurrentVersion(false);
                var netFrw = GetTargetFrameworkName(project.Source);
                void AppendPackageNode(string pk)
                {
                    // An id that is already listed keeps its version and framework, so running
                    // this again adds no duplicate entries.
                    var pkNode = packagesNode.XPathSelectElement(string.Format("package[@id='{0}']", pk));
                    if (pkNode != null)
                    {
                        return;
                    }

                    pkNode = new XElement("package");
                    pkNode.SetAttributeValue("id", pk);
                    pkNode.SetAttributeValue("version", version);
                    pkNode.SetAttributeValue("targetFramework", netFrw);

                    packagesNode.Add(pkNode);
                }

                foreach (var pk in packages)
                {
                    AppendPackageNode(pk);
                }

                // XDocument.Save writes the writer's encoding into the XML declaration, so the
                // writer is given the encoding the document declares.
                var contentText = new EncodedStringWriter(xmlDocument.Declaration.Encoding);
                xmlDocument.Save(contentText);

                item.ReplaceAllText(contentText.ToString());
            }
        }

        private static string GetTargetFrameworkName(Project project)
        {
            // Example: ".NETFramework,Version=v4.7.2" becomes "net472"; any moniker that does not
            // start with ".NETFramework" falls back to "net452".
            var targetFramework = ((object)project.Properties.Item("TargetFrameworkMoniker").Value).ToString();
            if (targetFramework.StartsWith(".NETFramework"))
            {
                targetFramework = targetFramework.Replace(".NETFramework,Version=v", "");
                return "net" + targetFramework.Replace(".", "");
            }

            return "net452";
        }

        public static void EnsureLines(ProjectItem item, IEnumerable<string> lines)
        {
            var itemLines = ReadLines(item.GetAllText()).ToList();
            var newLines = lines.ToList();

            // List.Remove drops only the first match, so two requested "a" lines against one
            // existing "a" still append one "a".
            foreach (var l in itemLines)
            {
                newLines.Remove(l);
            }

            itemLines.AddRange(newLines);
            // Lines are rejoined with Environment.NewLine, so the file's original line endings and
            // any trailing newline are not kept.
            item.ReplaceAllText(string.Join(Environment.NewLine, itemLines));
        }

        public static void ReplaceAllText(string filePath, string newContentText)
        {
            EnsureFileWriteable(filePath);

            File.WriteAllText(filePath, newContentText);
        }

        private static void EnsureFileWriteable(string filePath)
        {
            if (File.Exists(filePath))
            {
                // Only the ReadOnly flag is cleared. A missing file is left for File.WriteAllText
                // to create.
                var attributes = File.GetAttributes(filePath);
                attributes = attributes & ~FileAttributes.ReadOnly;
                File.SetAttributes(filePath, attributes);
            }
        }

        public static IEnumerable<string> ReadLines(string text)
        {
            using (var reader = new StringReader(text))
            {
                string line;
                // StringReader.ReadLine accepts \r\n, \n or \r as line ends, and a final line
                // ending yields no empty last line.
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        public static ProjectItem EnsureViewImportsFile(MvcProject project, string path)
        {
            var filePath = Path.Combine(project.ProjectFolder, path);
            var item = project.Source.ProjectItems.GetProjectItem(path);

            if (item == null)
            {
                // An existing file that is not yet in the project is added without its content
                // being overwritten.
                if (!File.Exists(filePath))
                {
                    ReplaceAllText(filePath, string.Empty);
                }

                item = project.Source.ProjectItems.AddFromFile(filePath);
            }

            return item;
        }
    }
}
