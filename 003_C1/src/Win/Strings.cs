using System.Globalization;
using System.Reflection;
using System.Resources;
using C1.Win.Localization;

namespace C1.Win
{
    /// <summary>
    /// The localizable strings of C1.Win (SuperTooltip, SuperLabel and XView).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Strings
    {
        /// <summary>Gets or sets the ResourceManager the strings are read from.</summary>
        public static ResourceManager ResourceManager { get; set; }

        /// <summary>Gets the current UI culture.</summary>
        public static CultureInfo UICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        /// <summary>Gets the filter of the dialog that opens image files.</summary>
        public static string ImageFilter
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Image files (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf|All files (*.*)|*.*"); }
        }
    }
}
