using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.Map.Localization
{
	/// <summary>
	/// The design-time strings of the map, with the resource manager and UI culture they are read in.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public static class DesignStrings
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

		/// <summary>Gets the text of the designer verb that resets the style.</summary>
		public static string ResetToDefaultStyle { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Reset to Default Style"); } }

		/// <summary>Gets the text of the designer verb that loads a vector file into a new layer.</summary>
		public static string LoadVectorFile { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Load Vector File..."); } }

		/// <summary>Gets the text of the designer verb that shows the about box.</summary>
		public static string AboutMap { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "About C1Map..."); } }

		/// <summary>Gets the filter of the vector file dialog.</summary>
		public static string VectorFileFilter { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Vector files (*.shp;*.kml)|*.shp;*.kml|Shapefiles (*.shp)|*.shp|KML files (*.kml)|*.kml"); } }

		/// <summary>Gets the caption of error messages.</summary>
		public static string Error { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error"); } }
	}
}
