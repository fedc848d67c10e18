using System.Globalization;
using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// The strings of the rules manager, with the resource manager and UI culture they are read in.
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

		/// <summary>Gets the caption of the expression editor dialog.</summary>
		public static string ExpressionEditorForm { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Expression Editor"); } }
	}
}
