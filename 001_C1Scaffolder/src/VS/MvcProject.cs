/*
 * Wraps a Visual Studio project for the scaffolder and answers questions about it lazily, keeping
 * each answer after first use. The insert flag decides which item counts as selected: the active
 * editor document when inserting, otherwise the single Solution Explorer selection. The area name,
 * the Razor Pages folder and the Razor Pages decision are all derived from that item. Item
 * wrappers come from a shared per-project cache, code types are collected from code files, and
 * controller or page-model types are grouped into descriptors cached per area. Nothing clears
 * these caches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using C1.Scaffolder.Extensions;
using C1.Web.Mvc.Services;
using EnvDTE;
using EnvDTE80;

namespace C1.Scaffolder.VS
{
    internal class MvcProject : IMvcProject
    {
        private readonly Project _source;
        /// <summary>
        /// Shared with MvcProjectItem.Get, so each EnvDTE ProjectItem maps to one wrapper for this
        /// project.
        /// </summary>
        private readonly IDictionary<ProjectItem, MvcProjectItem> _projectItemsCache = new Dictionary<ProjectItem, MvcProjectItem>();
        /// <summary>
        /// Keyed by area name, ignoring case; the empty string stands for no area.
        /// </summary>
        private readonly IDictionary<string, IEnumerable<ControllerDescriptor>> _controllerDescripterCache = new Dictionary<string, IEnumerable<ControllerDescriptor>>(StringComparer.OrdinalIgnoreCase);
        private IEnumerable<CodeType> _codeTypes;
        /// <summary>
        /// When true, the active document stands for the selected item; otherwise the Solution
        /// Explorer selection does.
        /// </summary>
        private readonly bool _isInsert;
        private bool? _isRazorPages;
        private string _area;
        private string _selectedPagefolder;
        private MvcProjectItem _activeItem;
        private IEnumerable<MvcProjectItem> _items;

        public MvcProject(Project source, bool isInsert)
        {
            _source = source;
            _isInsert = isInsert;
        }

        public bool IsAspNetCore => _source.IsAspNetCore();

        /// <summary>
        /// Computed on first read and then fixed. It depends on SelectedAreaName, which is fixed in
        /// the same way.
        /// </summary>
        public bool IsRazorPages
        {
            get
            {
                if (!_isRazorPages.HasValue)
                {
                    _isRazorPages = GetIsRazorPages();
                }
                return _isRazorPages.Value;
            }
        }

        private bool GetIsRazorPages()
        {
            var pagePath = string.IsNullOrEmpty(SelectedAreaName) ? "Pages" : $"Areas/{SelectedAreaName}/Pages";
            var isRazorPages = ItemExists(pagePath);

            // All three must hold: a Pages folder exists on disk (Areas/{area}/Pages when an area
            // is selected), the project is ASP.NET Core, and the selection is not under Views or
            // Controllers.
            return isRazorPages && IsAspNetCore && !GetIsInControllersViews();
        }

        private bool GetIsInControllersViews()
        {
            var selectedItem = GetSelectedProjectItem();
            if (selectedItem == null)
            {
                return false;
            }

            var relativeName = selectedItem.RelativeName;
            if (string.IsNullOrEmpty(relativeName))
            {
                return false;
            }

            // Example: "Areas/Admin/Views/Home" splits into four nodes, so the third node,
            // "Views", is tested and the result is true. This check reads the Solution Explorer
            // selection whatever the insert flag is.
            var nodes = relativeName.Split('/', '\\');
            var firstNode = nodes[0];
            if (nodes.Length > 2 && string.Equals(nodes[0], "areas", StringComparison.OrdinalIgnoreCase))
            {
                firstNode = nodes[2];
            }

            if (string.Equals(firstNode, "views", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(firstNode, "controllers", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private MvcProjectItem GetSelectedProjectItem()
        {
            if (!(Source.DTE is DTE2 dte))
            {
                return null;
            }

            if (!(dte.ToolWindows.SolutionExplorer.SelectedItems is Array selectedItems))
            {
                return null;
            }

            // No selection, several selected items, or a selection that is not a project item
            // (such as the project node) yields null.
            if (selectedItems.Length != 1)
            {
                return null;
            }

            var item = selectedItems.GetValue(0) as UIHierarchyItem;
            if (!(item?.Object is ProjectItem projectItem))
            {
                return null;
            }

            var selectedItem = MvcProjectItem.Get(projectItem, this);
            return selectedItem;
        }

        public Version EntityFrameworkCoreVersion => _source.EntityFrameworkCoreVersion();

        public bool IsCs => _source.IsCs();

        /// <summary>
        /// Decided by project file extension alone: only ".vbproj" means Visual Basic.
        /// </summary>
        public VsLanguage VsLanguage =>
            ProjectFile.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? VsLanguage.Vb : VsLanguage.CSharp;

        public string ProjectFolder
        {
            get
            {
                // Any failure reading the property gives an empty string, which callers then
                // combine with relative paths.
                try
                {
                    return Source.Properties.Item("FullPath").Value as string;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public string ProjectFile
        {
            get
            {
                try
                {
                    return Source.FileName;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public bool ItemExists(string name)
        {
            var path = Path.Combine(ProjectFolder, name);

            return Directory.Exists(path) || File.Exists(path);
        }

        public Project Source => _source;

        /// <summary>
        /// GetSelectedArea never returns null, so an empty result is also cached by the ?? and
        /// computed only once.
        /// </summary>
        public string SelectedAreaName => _area ?? (_area = GetSelectedArea());
        private string GetSelectedArea()
        {
            var selectedItem = _isInsert ? ActiveItem : GetSelectedProjectItem();
            if (selectedItem == null)
            {
                return string.Empty;
            }

            // Example: "Areas/Admin/Pages/Index.cshtml" gives "Admin"; an item that is just
            // "Areas" gives an empty string.
            if (selectedItem.RelativeName.StartsWith("areas", StringComparison.OrdinalIgnoreCase))
            {
                var nodes = selectedItem.RelativeName.Split('/', '\\');
                return nodes.Length > 1 ? nodes[1] : string.Empty;
            }

            return string.Empty;
        }

        public string SelectedPageFolder => _selectedPagefolder ?? (_selectedPagefolder = GetSelectedPageFolder());
        private string GetSelectedPageFolder()
        {
            var selectedItem = _isInsert ? ActiveItem : GetSelectedProjectItem();
            if (selectedItem == null)
            {
                return string.Empty;
            }

            var path = selectedItem.RelativeName;
            var nodes = path.Split('/', '\\');
            // The "Areas/{name}" prefix is dropped so that Pages is tested as the first remaining
            // node.
            if (nodes.Length > 1 && string.Equals("areas", nodes[0], StringComparison.OrdinalIgnoreCase))
            {
                nodes = nodes.Skip(2).ToArray();
            }

            if (nodes.Length != 0 &&
                string.Equals("pages", nodes[0], StringComparison.OrdinalIgnoreCase))
            {
                var filePath = nodes.Skip(1).ToArray();
                // For a file, its own name is removed, leaving its folder. Example:
                // "Areas/Admin/Pages/Orders/Edit.cshtml" yields "Orders", and "Pages/Index.cshtml"
                // yields an empty string.
                if (selectedItem.IsFile && filePath.Length != 0)
                {
                    filePath = filePath.Take(filePath.Length - 1).ToArray();
                }

                return Path.Combine(filePath);
            }

            return string.Empty;
        }

        internal MvcProjectItem ActiveItem
        {
            get
            {
                // A found item is cached, but a null result is not, so a later read checks the
                // active document again.
                if (_activeItem == null)
                {
                    var active = ((_DTE)Source.DTE).ActiveDocument?.ProjectItem;
                    if (active == null)
                    {
                        return null;
                    }

                    _activeItem = MvcProjectItem.Get(active, this);
                }

                return _activeItem;
            }
        }

        public IDictionary<ProjectItem, MvcProjectItem> ItemsCache => _projectItemsCache;

        /// <summary>
        /// The cached value is the lazy sequence, not its results, so each enumeration walks the
        /// code model again.
        /// </summary>
        public IEnumerable<CodeType> CodeTypes => _codeTypes ?? (_codeTypes = GetCodeTypes(Items));

        /// <summary>
        /// Walks items depth-first, yielding the types of an item's children before its own. Types
        /// come from the top level of each code file and from top-level namespaces only; namespaces
        /// nested inside namespaces are not searched. A file whose FileCodeModel throws or is null
        /// is skipped.
        /// </summary>
        public static IEnumerable<CodeType> GetCodeTypes(IEnumerable<MvcProjectItem> items)
        {
            if (items == null)
            {
                yield break;
            }

            foreach (var item in items)
            {
                foreach (var subItem in GetCodeTypes(item.Items))
                {
                    yield return subItem;
                }

                if (item.IsCode)
                {
                    FileCodeModel fileCodeModel;
                    try
                    {
                        fileCodeModel = item.Source.FileCodeModel;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    if (fileCodeModel == null)
                    {
                        continue;
                    }

                    foreach (CodeElement element in fileCodeModel.CodeElements)
                    {
                        if (element.IsCodeType)
                        {
                            if (!(element is CodeType codeType))
                            {
                                continue;
                            }

                            yield return codeType;
                            continue;
                        }

                        if (element.Kind != vsCMElement.vsCMElementNamespace)
                        {
                            continue;
                        }

                        if (!(element is CodeNamespace codeNamespace))
                        {
                            continue;
                        }

                        foreach (CodeElement subElement in codeNamespace.Members)
                        {
                            if (!subElement.IsCodeType)
                            {
                                continue;
                            }

                            if (subElement is CodeType subCodeType)
                            {
                                yield return subCodeType;
                            }
                        }
                    }
                }
            }
        }


        public IEnumerable<MvcProjectItem> Items => _items ?? (_items = GetProjectItems(Source.ProjectItems));

        public static MvcProjectItem FindProjectItem(IEnumerable<MvcProjectItem> items, params string[] nodes)
        {
            // Matches one path segment per level by file name, ignoring case, and returns null as
            // soon as a segment has no match; nodes must hold at least one segment.
            var item = items.FirstOrDefault(i => i.FileName.Equals(nodes[0], StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                return null;
            }

            var subNodes = nodes.Skip(1).ToArray();
            if (!subNodes.Any())
            {
                return item;
            }

            return FindProjectItem(item.Items, subNodes);
        }

        public IEnumerable<MvcProjectItem> GetProjectItems(ProjectItems projectItems, bool recursive = false)
        {
            if (projectItems == null)
            {
                yield break;
            }

            foreach (ProjectItem item in projectItems)
            {
                var mvcItem = MvcProjectItem.Get(item, this);
                if (mvcItem != null)
                {
                    yield return mvcItem;
                    // The recursive flag adds only the direct children of each item, because
                    // MvcProjectItem.Items calls this method without recursion.
                    if (recursive)
                    {
                        foreach (var subProjectItem in mvcItem.Items)
                        {
                            yield return subProjectItem;
                        }
                    }
                }
            }
        }

        #region IMvcProject Members

        public IControllerDescriptor GetController(IViewDescriptor viewDescriptor, out IActionDescriptor currentAction)
        {
            return GetController(viewDescriptor.ControllerName, viewDescriptor.ActionName, viewDescriptor.AreaName, out currentAction);
        }

        private IControllerDescriptor GetController(string name, string actionName, string areaName, out IActionDescriptor currentAction)
        {
            currentAction = null;
            var descriptor = GetControllerDescriptor(name, areaName);
            if (descriptor == null)
            {
                return null;
            }
            // currentAction stays null when the controller is missing or has no action with that
            // name.
            currentAction = descriptor.Actions.FirstOrDefault(a => string.Equals(a.Name, actionName, StringComparison.OrdinalIgnoreCase));
            return descriptor;
        }

        private IControllerDescriptor GetControllerDescriptor(string name, string areaName)
        {
            return GetControllerDescriptors(areaName).FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<IControllerDescriptor> GetControllerDescriptors(string areaName = null)
        {
            areaName = areaName ?? string.Empty;

            IEnumerable<ControllerDescriptor> controllers;
            // The first call for an area fixes its list, including the IsRazorPages choice between
            // page models and controllers.
            if (!_controllerDescripterCache.TryGetValue(areaName, out controllers))
            {
                var areaItem = FindProjectItem(this.Items, "areas", areaName);
                // When no Areas/{areaName} item is found, the whole project's code types are
                // searched instead.
                var codeTypes = areaItem != null ? areaItem.CodeTypes : this.CodeTypes;
                var candidates = codeTypes.Where(c => IsRazorPages ? c.IsPageModel() : c.IsController());
                var list = new Dictionary<string, ControllerDescriptor>(StringComparer.OrdinalIgnoreCase);
                foreach (var codeType in candidates)
                {
                    ControllerDescriptor controller;
                    // A type seen more than once under the same full name, as a partial class
                    // spread over several files is, is added to the first descriptor instead of
                    // creating a second one.
                    if (!list.TryGetValue(codeType.FullName, out controller))
                    {
                        controller = new ControllerDescriptor(codeType, this);
                        list[codeType.FullName] = controller;
                    }
                    else
                    {
                        controller.AddCodeType(codeType);
                    }
                }

                controllers = list.Values;

                _controllerDescripterCache.Add(areaName, controllers);
            }

            return controllers;
        }

        #endregion IMvcProject Members
    }

    /// <summary>
    /// Treats two code types as equal when their names and namespace full names match, with a null
    /// or missing namespace counted as the empty string. The hash uses the name only, which stays
    /// consistent with Equals because equal types share a name.
    /// </summary>
    internal class CodeTypeComparer : IEqualityComparer<CodeType>
    {
        public bool Equals(CodeType x, CodeType y)
        {
            if (x == null)
            {
                return y == null;
            }

            if (y == null)
            {
                return false;
            }

            return x.Name == y.Name && GetNamespace(x) == GetNamespace(y);
        }

        public int GetHashCode(CodeType obj)
        {
            return obj.Name.GetHashCode();
        }

        private string GetNamespace(CodeType codeType)
        {
            if (codeType != null
                && codeType.Namespace != null
                && !string.IsNullOrEmpty(codeType.Namespace.FullName))
            {
                return codeType.Namespace.FullName;
            }
            return string.Empty;
        }
    }
}
