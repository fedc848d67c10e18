using System.Reflection;
using C1.Win.Localization;

namespace C1.Win.Design.Server
{
    /// <summary>
    /// Provides loc strings for the designers of the server assembly.
    /// </summary>
    internal static class DesignStrings
    {
        /// <summary>
        /// The caption of the About verb; "{0}" takes the component's type name.
        /// </summary>
        public static string AboutVerbCaption
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "About {0}"); }
        }
    }
}
