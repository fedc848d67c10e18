using System;
using System.Globalization;

namespace C1.Win.Chart.Localization
{
    /// <summary>
    /// Design-time description that reads its text from <see cref="DesignStrings"/> by key.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
        {
        }
    }

    /// <summary>
    /// The design-time strings of the chart; null until a caller sets its ResourceManager.
    /// </summary>
    internal static class DesignStrings
    {
        public static System.Resources.ResourceManager ResourceManager { get; set; }

        public static CultureInfo UICulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }
    }
}
