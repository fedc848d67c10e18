using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.InputPanel.Localization
{
	/// <summary>
	/// The texts of the input panel's designer; the getter's name is the resource key.
	/// </summary>
	internal static class DesignStrings
	{
		/// <summary>
		/// Smart-tag and verb captions.
		/// </summary>
		public static class Action
		{
			public static string ChooseDataSource { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Choose Data Source"); } }
			public static string LoadFromXML { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Load from XML..."); } }
			public static string SaveAsXML { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Save as XML..."); } }
		}

		/// <summary>
		/// File filter, prompts and the collection editor's menu texts.
		/// </summary>
		public static class Misc
		{
			public static string XmlFilePattern { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "XML files (*.xml)|*.xml|All files (*.*)|*.*"); } }
			public static string SelectTypeItem { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "(Select the type of a new item)"); } }
			public static string Reset { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Reset"); } }
			public static string Description { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Description"); } }
		}
	}
}
