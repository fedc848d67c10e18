/*
 * Holds two fixed string constants; its attributes hide the class from property grids and
 * IntelliSense.
 */
namespace C1.Util.Licensing {
	#region AssemblyNames
	/// <summary>
	/// Provides resource assembly names.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal static class AssemblyNames {
		public const string Title = "C1.Win";
		public const string Desc = "Basic Library for .NET";
	}
	#endregion
}
