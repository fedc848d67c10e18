// Stand-in for Visual Studio: one project kept in a folder. Its files and folders are the project items (bin and
// obj left out), a file opened is a text buffer saved back to disk, a C# file has a code model of its classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EnvDTE;

namespace VisualStudio.Host
{
    public static class FileHost
    {
        /// <summary>
        /// Loads the project of the given project file, in a Visual Studio of its own.
        /// </summary>
        public static Project OpenProject(string projectFile)
        {
            var dte = new HostDte();
            var project = new HostProject(dte, Path.GetFullPath(projectFile));
            return project.Proxy;
        }

        /// <summary>
        /// Opens a file of the project in the editor, makes it the active document and puts the caret at the
        /// given 1-based offset.
        /// </summary>
        public static Document OpenDocument(Project project, string relativePath, int caretOffset = 1)
        {
            var item = Find(project.ProjectItems, relativePath);
            item.Open(Constants.vsViewKindPrimary).Activate();
            ((TextSelection)item.Document.Selection).MoveToAbsoluteOffset(caretOffset, false);
            return item.Document;
        }

        static ProjectItem Find(ProjectItems items, string relativePath)
        {
            ProjectItem item = null;
            foreach (var name in relativePath.Split('/', '\\'))
            {
                item = items.Cast<ProjectItem>().First(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
                items = item.ProjectItems;
            }

            return item;
        }
    }

    internal class HostDte
    {
        public HostDte()
        {
            Proxy = HostProxy.Wrap<DTE>(this, typeof(_DTE));
        }

        public DTE Proxy { get; private set; }

        public Document ActiveDocument { get; set; }

        /// <summary>
        /// A fixed value here; Visual Studio reports the version of the running instance.
        /// </summary>
        public string Version => "17.0";
    }

    internal class HostProject
    {
        public HostProject(HostDte dte, string fileName)
        {
            Dte = dte;
            FileName = fileName;
            Proxy = HostProxy.Wrap<Project>(this);
            Folder = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar;
            Items = new HostProjectItems(this, Folder);
            var moniker = Regex.Match(File.ReadAllText(fileName), @"<TargetFrameworkVersion>v([\d.]+)</TargetFrameworkVersion>");
            // DefaultNamespace comes from the project file's name here, where Visual Studio reads
            // the project's root namespace; without a TargetFrameworkVersion element the moniker
            // falls back to v4.8.
            Properties = HostProperties.Create(new Dictionary<string, object>
            {
                { "FullPath", Folder },
                { "DefaultNamespace", Path.GetFileNameWithoutExtension(fileName) },
                { "TargetFrameworkMoniker", ".NETFramework,Version=v" + (moniker.Success ? moniker.Groups[1].Value : "4.8") }
            });
            CodeModel = HostProxy.Wrap<CodeModel>(new HostCodeModelLanguage(fileName));
        }

        internal HostDte Dte { get; private set; }
        internal string Folder { get; private set; }
        internal HostProjectItems Items { get; private set; }
        public Project Proxy { get; private set; }
        public string Name => Path.GetFileNameWithoutExtension(FileName);
        public string FileName { get; private set; }
        public string FullName => FileName;
        public DTE DTE => Dte.Proxy;
        public Properties Properties { get; private set; }
        public ProjectItems ProjectItems => Items.Proxy;
        public CodeModel CodeModel { get; private set; }
        /// <summary>
        /// Null here; Visual Studio gives the language's project object, such as VSProject.
        /// </summary>
        public object Object => null;
    }

    internal class HostCodeModelLanguage
    {
        readonly string _fileName;

        public HostCodeModelLanguage(string fileName)
        {
            _fileName = fileName;
        }

        public string Language => _fileName.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? CodeModelLanguageConstants.vsCMLanguageVB : CodeModelLanguageConstants.vsCMLanguageCSharp;
    }

    internal class HostProjectItems
    {
        readonly List<HostProjectItem> _items = new List<HostProjectItem>();
        readonly HostProject _project;
        readonly string _folder;

        public HostProjectItems(HostProject project, string folder)
        {
            _project = project;
            _folder = folder;
            Proxy = HostProxy.Wrap<ProjectItems>(this);
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var path in Directory.GetDirectories(folder).Where(d => !new[] { "bin", "obj" }.Contains(Path.GetFileName(d).ToLowerInvariant()))
                .Concat(Directory.GetFiles(folder).Where(f => f != project.FileName)).OrderBy(p => p, StringComparer.Ordinal))
            {
                _items.Add(new HostProjectItem(project, path));
            }
        }

        public ProjectItems Proxy { get; private set; }

        public int Count => _items.Count;

        public IEnumerator GetEnumerator()
        {
            return _items.Select(i => i.Proxy).ToList().GetEnumerator();
        }

        /// <summary>
        /// Adds a file under the project folder to the project, in the folder item it stands in.
        /// </summary>
        public ProjectItem AddFromFile(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            var relative = fileName.Substring(_folder.Length).Split(Path.DirectorySeparatorChar);
            var items = this;
            for (var i = 0; i < relative.Length; i++)
            {
                var path = Path.Combine(items._folder, relative[i]);
                var item = items._items.FirstOrDefault(x => x.Path == path);
                if (item == null)
                {
                    item = new HostProjectItem(_project, path);
                    items._items.Add(item);
                }

                if (i == relative.Length - 1)
                {
                    return item.Proxy;
                }

                items = item.Children;
            }

            return null;
        }
    }

    internal class HostProjectItem
    {
        readonly HostProject _project;
        HostDocument _document;

        public HostProjectItem(HostProject project, string path)
        {
            _project = project;
            Path = path;
            Proxy = HostProxy.Wrap<ProjectItem>(this);
            var isFolder = Directory.Exists(path);
            Children = new HostProjectItems(project, isFolder ? path + System.IO.Path.DirectorySeparatorChar : path + "?");
            Properties = HostProperties.Create(new Dictionary<string, object> { { "FullPath", isFolder ? path + System.IO.Path.DirectorySeparatorChar : path } });
            // Only .cs files get a code model here; Visual Studio gives VB files one as well.
            if (!isFolder && path.EndsWith(".cs", StringComparison.OrdinalIgnoreCase))
            {
                FileCodeModel = HostCodeModel.Create(this);
            }
        }

        internal string Path { get; private set; }
        internal HostProjectItems Children { get; private set; }
        public ProjectItem Proxy { get; private set; }
        public string Name => System.IO.Path.GetFileName(Path);
        public Properties Properties { get; private set; }
        public ProjectItems ProjectItems => Children.Proxy;
        public Project SubProject => null;
        public Project ContainingProject => _project.Proxy;
        public FileCodeModel FileCodeModel { get; private set; }
        public Document Document => _document == null ? null : _document.Proxy;
        public bool Saved => _document == null || !_document.Dirty;

        public Window Open(string viewKind)
        {
            if (_document == null)
            {
                _document = new HostDocument(this);
            }

            return HostProxy.Wrap<Window>(new HostWindow(_project.Dte, _document));
        }
    }

    internal class HostWindow
    {
        readonly HostDte _dte;
        readonly HostDocument _document;

        public HostWindow(HostDte dte, HostDocument document)
        {
            _dte = dte;
            _document = document;
        }

        public void Activate()
        {
            _dte.ActiveDocument = _document.Proxy;
        }
    }

    internal class HostProperties
    {
        readonly IDictionary<string, object> _values;

        HostProperties(IDictionary<string, object> values)
        {
            _values = values;
        }

        public static Properties Create(IDictionary<string, object> values)
        {
            return HostProxy.Wrap<Properties>(new HostProperties(values));
        }

        /// <summary>
        /// A property the item doesn't have throws ArgumentException, as Visual Studio does.
        /// </summary>
        public Property Item(object index)
        {
            object value;
            // The index must be a string here, so an integer throws InvalidCastException; Visual
            // Studio also takes a 1-based number.
            if (!_values.TryGetValue((string)index, out value))
            {
                throw new ArgumentException("No property " + index);
            }

            return HostProxy.Wrap<Property>(new HostProperty(value));
        }
    }

    internal class HostProperty
    {
        public HostProperty(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
