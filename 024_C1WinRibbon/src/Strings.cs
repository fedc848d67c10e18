using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The strings of the ribbon, with the resource manager and UI culture they are read in.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public static class Strings
	{
		private static CultureInfo _ci;

		/// <summary>
		/// Gets or sets the resource manager of the strings; null keeps the built-in texts.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager { get; set; }

		/// <summary>
		/// Gets the UI culture the strings are read in.
		/// </summary>
		public static CultureInfo UICulture
		{
			get { return _ci ?? (_ci = CultureInfo.CurrentUICulture); }
		}

		/// <summary>
		/// Miscellaneous strings.
		/// </summary>
		public static class MiscStrings
		{
			/// <summary>Gets the caption of the collection editor of the config toolbar's items.</summary>
			public static string ConfigToolBarItemsCE { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Configuration Toolbar Items"); } }
		}
	}
}
