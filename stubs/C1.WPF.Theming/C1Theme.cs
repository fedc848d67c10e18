// Stand-in for C1.WPF.Theming's C1Theme: a resource dictionary made of the theme's own XAML
// and the overrides an application layers on top.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;

namespace C1.WPF.Theming
{
	/// <summary>
	/// A theme: merge it into the resources of an element or of the application.
	/// </summary>
	public class C1Theme : ResourceDictionary
	{
		static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

		/// <summary>
		/// The styles merged from the control libraries. None are loaded here, so it is an empty dictionary.
		/// </summary>
		protected static readonly XDocument _c1GenericsMergedDoc = new XDocument(new XElement(Presentation + "ResourceDictionary"));

		/// <summary>
		/// The errors met while merging the control libraries' styles.
		/// </summary>
		protected static readonly List<string> _c1MergeErrors = new List<string>();

		/// <summary>
		/// Loads the theme from a stream of XAML whose root is a ResourceDictionary.
		/// </summary>
		protected C1Theme(Stream stream)
		{
			MergedDictionaries.Add((ResourceDictionary)XamlReader.Load(stream));
		}

		/// <summary>
		/// Loads the theme's own XAML, <c>themes/{nsLastName}/{themeName}.xaml</c> of <paramref name="resAssembly"/>, by pack URI, then
		/// the embedded resource <paramref name="overrides"/> of <paramref name="assembly"/> (this theme's assembly when null) on top.
		/// </summary>
		protected C1Theme(Assembly resAssembly, string themeName, string nsLastName, Assembly assembly, string overrides)
		{
			MergedDictionaries.Add(new ResourceDictionary
			{
				Source = new Uri(string.Format("/{0};component/themes/{1}/{2}.xaml", resAssembly.GetName().Name, nsLastName, themeName), UriKind.Relative)
			});
			if (!string.IsNullOrEmpty(overrides))
			{
				using (var stream = (assembly ?? resAssembly).GetManifestResourceStream(overrides))
				{
					if (stream == null)
					{
						throw new C1ResourceNotFoundException("Resource not found at " + overrides, new Uri(overrides, UriKind.Relative));
					}
					MergedDictionaries.Add((ResourceDictionary)XamlReader.Load(stream));
				}
			}
		}

		/// <summary>
		/// The name of a theme's embedded XAML: <c>C1.WPF.Theming.{nsLastName}.{themeName}.xaml</c>.
		/// </summary>
		protected static string C1ResName(string themeName, string nsLastName)
		{
			return string.Format("C1.WPF.Theming.{0}.{1}.xaml", nsLastName, themeName);
		}

		/// <summary>
		/// Reports the errors met while a theme was merged.
		/// </summary>
		protected static void OnLoadingError(IList<string> errors, Exception exception)
		{
			foreach (var error in errors)
			{
				Trace.TraceWarning(error);
			}
			if (exception != null)
			{
				Trace.TraceError(exception.ToString());
			}
		}
	}
}
