/*
 * Holds the library title and description as constants, hidden from designers and code completion.
 */
using System.ComponentModel;

namespace C1.Util.Licensing {
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	static class AssemblyNames {
		public const string Title = "C1.Win";
		public const string Desc = "Basic Library for .NET";
	}
}
