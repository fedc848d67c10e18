// Stand-in for Visual Studio's code model of a C# file: its namespace, its classes with their base types and
// their methods, read from the file's text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EnvDTE;

namespace VisualStudio.Host
{
    internal class HostCodeModel
    {
        static readonly Regex Namespace = new Regex(@"namespace\s+([\w.]+)");
        static readonly Regex Class = new Regex(@"class\s+(\w+)(?:<[^>]*>)?\s*(?::\s*([^{]+))?\{");
        static readonly Regex Method = new Regex(@"(public|private|protected|internal)\s+(?:(?:static|virtual|override|async)\s+)*(?:[\w<>\[\],.]+\s+)?(\w+)\s*\(");

        public static FileCodeModel Create(HostProjectItem item)
        {
            return HostProxy.Wrap<FileCodeModel>(new HostCodeModel(item));
        }

        readonly HostProjectItem _item;

        HostCodeModel(HostProjectItem item)
        {
            _item = item;
        }

        /// <summary>
        /// The file's namespace with its classes, or its classes when it has none; read anew on every call.
        /// </summary>
        public CodeElements CodeElements
        {
            get
            {
                // Read from disk, so edits not yet saved from a HostDocument are not seen. Visual
                // Studio reads the open editor buffer instead.
                var text = File.ReadAllText(_item.Path);
                var ns = Namespace.Match(text);
                var matches = Class.Matches(text).Cast<Match>().ToList();
                var classes = new List<CodeElement>();
                for (var i = 0; i < matches.Count; i++)
                {
                    var end = i + 1 < matches.Count ? matches[i + 1].Index : text.Length;
                    classes.Add(new HostElement(vsCMElement.vsCMElementClass, matches[i].Groups[1].Value, ns.Success ? ns.Groups[1].Value : null)
                    {
                        ProjectItem = _item.Proxy,
                        Bases = matches[i].Groups[2].Value.Split(',').Select(b => Regex.Replace(b, @"<.*", string.Empty).Trim().Split('.').Last()).ToArray(),
                        Children = Method.Matches(text.Substring(matches[i].Index, end - matches[i].Index)).Cast<Match>()
                            .Select(m => (CodeElement)new HostElement(vsCMElement.vsCMElementFunction, m.Groups[2].Value, null)
                            {
                                // Protected and internal members count as private here. Visual
                                // Studio reports them as protected and project access.
                                Access = m.Groups[1].Value == "public" ? vsCMAccess.vsCMAccessPublic : vsCMAccess.vsCMAccessPrivate,
                                FunctionKind = m.Groups[2].Value == matches[i].Groups[1].Value ? vsCMFunction.vsCMFunctionConstructor : vsCMFunction.vsCMFunctionFunction
                            }.Proxy).ToList()
                    }.Proxy);
                }

                return HostElement.Elements(ns.Success ? new List<CodeElement> { new HostElement(vsCMElement.vsCMElementNamespace, ns.Groups[1].Value, null) { Children = classes }.Proxy } : classes);
            }
        }
    }

    internal class HostElement
    {
        readonly string _namespace;

        public HostElement(vsCMElement kind, string name, string ns)
        {
            Kind = kind;
            Name = name;
            _namespace = ns;
            var type = kind == vsCMElement.vsCMElementClass ? typeof(CodeClass) : kind == vsCMElement.vsCMElementNamespace ? typeof(CodeNamespace) : typeof(CodeFunction);
            Proxy = HostProxy.Wrap<CodeElement>(this, typeof(CodeType), type);
        }

        public static CodeElements Elements(List<CodeElement> elements)
        {
            return HostProxy.Wrap<CodeElements>(new HostElements(elements));
        }

        internal CodeElement Proxy { get; private set; }
        internal List<CodeElement> Children { get; set; }
        internal string[] Bases { get; set; }
        public vsCMElement Kind { get; private set; }
        public string Name { get; private set; }
        public string FullName => _namespace == null ? Name : _namespace + "." + Name;
        public bool IsCodeType => Kind == vsCMElement.vsCMElementClass;
        public CodeNamespace Namespace => _namespace == null ? null : (CodeNamespace)new HostElement(vsCMElement.vsCMElementNamespace, _namespace, null).Proxy;
        public CodeElements Members => Elements(Children ?? new List<CodeElement>());
        public ProjectItem ProjectItem { get; set; }
        public vsCMAccess Access { get; set; }
        public vsCMFunction FunctionKind { get; set; }

        /// <summary>
        /// Compared by the simple name of the base types the class declares.
        /// </summary>
        public bool get_IsDerivedFrom(string fullName)
        {
            return Bases != null && Bases.Contains(fullName.Split('.').Last());
        }
    }

    internal class HostElements
    {
        readonly List<CodeElement> _elements;

        public HostElements(List<CodeElement> elements)
        {
            _elements = elements;
        }

        public int Count => _elements.Count;

        public IEnumerator GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }
}
