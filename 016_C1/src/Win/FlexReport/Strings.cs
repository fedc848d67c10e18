namespace C1.Win.FlexReport
{
	/// <summary>
	/// The report's localised texts; null ResourceManager until a caller sets one.
	/// </summary>
	internal static class Strings
	{
		public static System.Resources.ResourceManager ResourceManager { get; set; }

		public static System.Globalization.CultureInfo UICulture
		{
			get { return System.Globalization.CultureInfo.CurrentUICulture; }
		}

		public static string ParagraphItemAlreadyHasParentParagraphField
		{
			get
			{
				// The current getter identifies the text to look up, and the English string is
				// passed as its default.
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
					, "The paragraph item already belongs to a paragraph field.");
			}
		}

		public static string ChartFieldExceptionItemNotBelong
		{
			get
			{
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodInfo.GetCurrentMethod()
					, "The {0} already belongs to another collection.");
			}
		}
	}
}
