/*
 * Supplies localized designer strings for property grid menus and the image collection editor.
 * Each property resolves its text through Localization.StringsManager on every read.
 */
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace C1.Win.Design
{
    /// <summary>
    /// Provides loc string for Design assembly.
    /// </summary>
	public static class DesignStrings
	{
		private static ResourceManager s_ResourceManager;

        /// <summary>Gets or sets the ResourceManager instance used by this class.</summary>
        public static ResourceManager ResourceManager
		{
			get { return s_ResourceManager; }
            set { s_ResourceManager = value; }
		}

        /// <summary>
        /// This property is read-only and is recomputed on each access, so it follows
        /// CultureInfo.CurrentUICulture of the calling thread rather than a stored value.
        /// </summary>
        public static CultureInfo UICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }


        /// <summary>
        /// Each getter passes its own MethodBase, so the lookup key comes from the property getter,
        /// along with the literal text; renaming a property changes what it passes. The ampersand
        /// marks the menu access key.
        /// </summary>
        public static string PropertyGridResetMenu
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(),"&Reset"); }
        }
        public static string PropertyGridDescriptionMenu
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Description"); }
        }
        public static string EditImageCollection
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Edit Image Collection"); }
        }
        public static string NewImage
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "New Image..."); }
        }
        public static string None
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(None)"); }
        }
        public static string AddImage
        {
            get { return Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(Add image...)"); }
        }
    }
}
