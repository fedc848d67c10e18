using System;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// The versions of the theme format that change how themes are read.
	/// </summary>
	internal static class ThemeVersions
	{
		/// <summary>The first format; a theme that names no format version is in it.</summary>
		public static readonly Version InitialFormatVersion = new Version(1, 0);

		/// <summary>The format from which backgrounds are theme brushes.</summary>
		public static readonly Version NewBackgroundsFormatVersion = new Version(1, 1);
	}
}
