using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.RulesManager.Localization
{
	/// <summary>
	/// The design-time strings of the rules manager, with the resource manager and UI culture they are read in.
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

		/// <summary>Gets the text of the designer verb that edits the rules.</summary>
		public static string EditRules { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Edit Rules..."); } }

		/// <summary>Gets the text of the designer verb that removes all rules.</summary>
		public static string RemoveRules { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Remove Rules"); } }

		/// <summary>Gets the format of the about verb's text; {0} is the control's type name.</summary>
		public static string StrAboutVerbCaption { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "About {0}..."); } }
	}
}
