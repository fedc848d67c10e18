/*
 * Wraps an EnvDTE project item for the scaffolder. Instances are created only through Get, so the
 * owning MvcProject's cache holds one wrapper per item. Child items, code types and the view
 * descriptor are computed on first use and kept, while IsFile, and the IsView and IsCode checks
 * built on it, look at the disk on every read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;

namespace C1.Scaffolder.VS
{
    internal class MvcProjectItem
    {
        private readonly ProjectItem _source;
        private ViewDescriptor _viewDescriptor;
        private IEnumerable<MvcProjectItem> _items;
        private IEnumerable<CodeType> _codeTypes;

        public static MvcProjectItem Get(ProjectItem source, MvcProject project)
        {
            if (source == null)
            {
                return null;
            }

            if (!project.ItemsCache.TryGetValue(source, out var item))
            {
                item = new MvcProjectItem(source, project);
                project.ItemsCache.Add(source, item);
            }

            return item;
        }

        public bool IsFile => File.Exists(FullName);

        private MvcProjectItem(ProjectItem source, MvcProject project)
        {
            _source = source;
            Project = project;
        }

        /// <summary>
        /// An item that hosts a sub-project lists that sub-project's items instead of its own.
        /// </summary>
        public IEnumerable<MvcProjectItem> Items => _items ?? (_items = Project.GetProjectItems(Source.SubProject != null ? Source.SubProject.ProjectItems : Source.ProjectItems));

        public MvcProject Project { get; private set; }

        public ProjectItem Source => _source;

        public string FileName => Path.GetFileName(Source.Name);

        public string FullName => (string)Source.Properties.Item("FullPath").Value;

        public string RelativeName
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return string.Empty;
                }

                // The project folder, minus any trailing separator, is cut from the front of the
                // full path. Example: folder "C:\App\" and item "C:\App\Views\Home\Index.cshtml"
                // give "Views\Home\Index.cshtml".
                return FullName.Substring(Project.ProjectFolder.TrimEnd(new[] { '/', '\\' }).Length).TrimStart(new[] { '/', '\\' });
            }
        }

        public bool IsView
        {
            get
            {
                if (!IsFile)
                {
                    return false;
                }

                // The view extension follows the project language, so a .vbhtml file is not a view
                // in a C# project.
                var viewExt = Project.VsLanguage == VsLanguage.CSharp ? "cshtml" : "vbhtml";

                return FileName.EndsWith(viewExt, StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsCode
        {
            get
            {
                if (!IsFile)
                {
                    return false;
                }

                // Unlike IsView, this counts both .cs and .vb files as code whatever the project
                // language.
                return FileName.EndsWith(".cs", StringComparison.InvariantCultureIgnoreCase) ||
                       FileName.EndsWith(".vb", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public IViewDescriptor ViewDescriptor
        {
            get
            {
                if (!IsView)
                {
                    return null;
                }

                return _viewDescriptor ?? (_viewDescriptor = new ViewDescriptor(this));
            }
        }

        public IEnumerable<CodeType> CodeTypes
        {
            get
            {
                if (_codeTypes == null)
                {
                    var items = new List<MvcProjectItem>();
                    // A folder contributes the code types of everything beneath it, a code file
                    // contributes its own, and any other file contributes none.
                    if (!IsFile)
                    {
                        items.AddRange(Items);
                    }
                    else if (IsCode)
                    {
                        items.Add(this);
                    }

                    _codeTypes = MvcProject.GetCodeTypes(items);
                }

                return _codeTypes;
            }
        }
    }
}
