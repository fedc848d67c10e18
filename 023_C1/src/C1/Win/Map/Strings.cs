using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.Map
{
	/// <summary>
	/// The run-time strings of the map (in C1.Win.Map, where its classes find it before C1.Win.Strings).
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

		/// <summary>Gets the message for a pin point outside the image.</summary>
		public static string ValidPinPointRange { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Both coordinates of the pin point must lie between 0 and 1."); } }
	}
}
