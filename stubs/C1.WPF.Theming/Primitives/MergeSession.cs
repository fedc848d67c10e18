// Stand-in for C1.WPF.Theming's MergeSession: merges XAML resource dictionaries as XML.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace C1.WPF.Theming.Primitives
{
	/// <summary>
	/// Adds the resources of several dictionaries into one; a later resource with the same key replaces an earlier one.
	/// </summary>
	public class MergeSession
	{
		static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
		static readonly XName Key = XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml");

		readonly string _name;
		readonly List<string> _errors = new List<string>();

		public MergeSession(string name)
		{
			_name = name;
			MergedDocument = new XDocument(new XElement(Presentation + "ResourceDictionary"));
		}

		public XDocument MergedDocument { get; private set; }

		public IEnumerable<string> Errors { get { return _errors; } }

		/// <summary>
		/// Adds the resources of <paramref name="doc"/>; local clr-namespaces without an assembly are bound to <paramref name="assemblyName"/>.
		/// </summary>
		public void Add(XDocument doc, string source, string assemblyName)
		{
			if (doc.Root == null || doc.Root.Name != Presentation + "ResourceDictionary")
			{
				_errors.Add(string.Format("{0}: {1} is not a ResourceDictionary", _name, source));
				return;
			}
			var root = new XElement(doc.Root);
			if (!string.IsNullOrEmpty(assemblyName))
			{
				BindLocalNamespaces(root, assemblyName);
			}
			foreach (var resource in root.Elements().ToList())
			{
				var key = (string)resource.Attribute(Key);
				var existing = key == null ? null : MergedDocument.Root.Elements().FirstOrDefault(e => (string)e.Attribute(Key) == key);
				resource.Remove();
				if (existing != null)
				{
					existing.ReplaceWith(resource);
				}
				else
				{
					MergedDocument.Root.Add(resource);
				}
			}
		}

		static void BindLocalNamespaces(XElement root, string assemblyName)
		{
			foreach (var e in root.DescendantsAndSelf())
			{
				foreach (var a in e.Attributes().Where(a => a.IsNamespaceDeclaration && IsLocal(a.Value)).ToList())
				{
					a.Value = a.Value + ";assembly=" + assemblyName;
				}
				if (IsLocal(e.Name.NamespaceName))
				{
					e.Name = XName.Get(e.Name.LocalName, e.Name.NamespaceName + ";assembly=" + assemblyName);
				}
			}
		}

		static bool IsLocal(string ns)
		{
			return ns.StartsWith("clr-namespace:") && !ns.Contains(";assembly=");
		}
	}
}
