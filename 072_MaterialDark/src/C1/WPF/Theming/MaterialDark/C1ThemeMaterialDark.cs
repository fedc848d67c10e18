using System.Xml.Linq;
using System.Collections.Generic;
using C1.WPF.Theming.Primitives;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Windows;

namespace C1.WPF.Theming.MaterialDark
{
	/// <summary>
	/// Concrete implementation of the "MaterialDark" theme.
	/// </summary>
	public class C1ThemeMaterialDark : C1Theme
	{
		/// <summary>
		/// Initializes a new instance of the C1ThemeMaterialDark class using the default theme assembly and file name.
		/// </summary>
		public C1ThemeMaterialDark()
			: this(typeof(C1ThemeMaterialDark).Assembly, "MaterialDark", "MaterialDark")
		{
		}

		/// <summary>
		/// Initializes a new instance of the C1ThemeMaterialDark class using the specific theme file.
		/// </summary>
		/// <param name="resAssembly">
		/// The assembly that contains the theme file.
		/// </param>
		/// <param name="themeName">
		/// The string containing the name of the theme file.
		/// </param>
		/// <param name="nsLastName">
		/// The last segment of the namespace that holds the theme file.
		/// </param>
		public C1ThemeMaterialDark(Assembly resAssembly, string themeName, string nsLastName)
			: base(Merge(resAssembly, C1ResName(themeName, nsLastName)))
		{

		}

		private static Stream Merge(Assembly resAssembly, string name)
		{
			var themeParts = new C1ThemeParts
			{
				After = new List<C1ThemePart>(),
				Before = new List<C1ThemePart>()
			};

			// With a null assembly no theme markup is added and only the shared control-library
			// styles are merged.
			if (resAssembly != null)
			{
				themeParts.After.Add(new C1ThemePart
				{
					Assembly = resAssembly,
					UriSource = name
				});
			}

			return Merge(themeParts);
		}

		private static Stream Merge(C1ThemeParts parts)
		{
			var session = new MaterialThemingSession("MaterialDark");

			AddParts(session, parts.Before);
			// The combined control-library styles sit between the Before and After parts, so later
			// After parts, including this theme's own markup, are merged after them.
			session.Add(_c1GenericsMergedDoc, string.Format("{0}.{1}", typeof(C1Theme).Name, "MergedC1Assemblies"), "");
			AddParts(session, parts.After);

			return Merge((MergeSession)session);
		}

		private static void AddParts(MergeSession session, List<C1ThemePart> list)
		{
			foreach (var part in list)
			{
				var doc = GetDocument(part.Assembly, part.UriSource);

				if (doc != null)
				{
					// The assembly's simple name is the text before the first comma of its full
					// name.
					session.Add(doc, part.Assembly.FullName, part.Assembly.FullName.Split(',')[0]);
				}
			}
		}

		private static Stream Merge(MergeSession session)
		{
			var memoryStream = session.MergedDocument.ToMemoryStream();

			// Errors recorded while merging the control libraries come first, followed by this
			// session's errors.
			var errors = new List<string>(_c1MergeErrors);
			errors.AddRange(session.Errors);

			// Errors are reported even when the list is empty.
			OnLoadingError(errors, null);

			return memoryStream;
		}

		private static XDocument GetDocument(Assembly assembly, string resourceName)
		{
			using (var stream = assembly.GetManifestResourceStream(resourceName))
			{
				// A missing resource throws instead of being skipped, so the null check in
				// AddParts never sees a null from this path.
				if (stream == null)
				{
					throw new C1ResourceNotFoundException(
						string.Format(CultureInfo.CurrentCulture, "Resource not found at {0}", resourceName),
						new System.Uri(resourceName, System.UriKind.Relative));
				}

				// Convert resource stream to an XML document object.
				return stream.Load();
			}
		}

	}
}
