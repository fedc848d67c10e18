using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.InputPanel.Localization
{
	/// <summary>
	/// The strings of the input panel.
	/// </summary>
	public static class Strings
	{
		/// <summary>Gets the message for an item that is not an input component.</summary>
		public static string NotDerivedFromInputComponent { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The item must derive from InputComponent."); } }
	}
}
