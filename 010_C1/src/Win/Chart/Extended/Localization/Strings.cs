/*
 * Localization hooks for the chart. The description and category attributes bind their text to
 * DesignStrings. DesignStrings and Strings each expose a settable static ResourceManager and the
 * current UI culture, and each ResourceManager stays null until something assigns it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace C1.Win.Chart.Extended.Localization
{
	#region C1DescriptionAttribute and C1CategoryAttribute
	[AttributeUsage(AttributeTargets.All)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        /// <summary>
        /// Passes typeof(DesignStrings) to the base, so each description using this attribute is
        /// tied to DesignStrings along with its key and default text.
        /// </summary>
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
		{
		}
	}
	[AttributeUsage(AttributeTargets.All)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
        /// <summary>
        /// Both category overloads also bind to DesignStrings; this form supplies no separate key.
        /// </summary>
        public C1CategoryAttribute(string categoryName)
            : base(typeof(DesignStrings), categoryName)
		{
		}
        public C1CategoryAttribute(string key, string categoryName)
            : base(typeof(DesignStrings), key, categoryName)
		{
		}
	}
	#endregion

    #region Design time localization.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        /// <summary>
        /// Process-wide static field, null until ResourceManager is assigned.
        /// </summary>
        private static System.Resources.ResourceManager s_ResourceManager;

        /// <summary>
        /// Gets/Sets the ResourceManager used by message boxes
        /// for localization of displayed text.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return s_ResourceManager;
            }
            set
            {
                s_ResourceManager = value;
            }
        }

        public static CultureInfo UICulture
        {
            get
            {
                // Read on each access, so a later change to the thread's CurrentUICulture is seen
                // at once.
                return CultureInfo.CurrentUICulture;
            }
        }
    }
    #endregion

    #region Run time localization.
    /// <summary>
    /// Run-time counterpart of DesignStrings, with its own separate ResourceManager.
    /// </summary>
    public static class Strings
	{
        private static System.Resources.ResourceManager s_ResourceManager;

        /// <summary>
        /// Gets/Sets the ResourceManager used by message boxes
        /// for localization of displayed text.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return s_ResourceManager;
            }
            set
            {
                s_ResourceManager = value;
            }
        }

        public static CultureInfo UICulture
        {
            get
            {
                return CultureInfo.CurrentUICulture;
            }
        }
    }

	#endregion
}
