/*
 * Builds dotted resource-name prefixes for the control's client scripts, and lazily finds this
 * assembly's types marked with AssemblyScriptsAttribute for the scripts builder extension.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Web.UI;
using C1.Web.Mvc.Grid;
using C1.Web.Mvc.WebResources;

namespace C1.Web.Mvc.TransposedMultiRow
{
	internal static class TransposedMultiRowWebResourcesHelper
	{
		private const string FOLDER_SEPARATOR = ".";
		/// <summary>
		/// The assembly scan runs on the first read of Value, and that result is reused afterwards.
		/// </summary>
		public static readonly Lazy<IEnumerable<Type>> AllScriptOwnerTypes = new Lazy<IEnumerable<Type>>(() => WebResourcesHelper.GetAssemblyResTypes<AssemblyScriptsAttribute>(typeof(TransposedMultiRowWebResourcesHelper).Assembly));

		public const string BASE_ROOT = "C1.Web.Mvc.TransposedMultiRow";
		/// <summary>
		/// ROOT ends with a separator, so names append directly, e.g. ROOT + "Mvc" + "." gives
		/// "C1.Web.Mvc.TransposedMultiRow.ClientRelease.Mvc.".
		/// </summary>
		public const string ROOT = BASE_ROOT + ".ClientRelease" + FOLDER_SEPARATOR;
		public const string Shared = ROOT + "Shared" + FOLDER_SEPARATOR;
		public const string Mvc = ROOT + "Mvc" + FOLDER_SEPARATOR;
		public const string Wijmo = ROOT + "Wijmo" + FOLDER_SEPARATOR;
		public const string WijmoJs = Wijmo + "controls" + FOLDER_SEPARATOR;
	}
}
