/*
 * Supplies the Sparkline assembly's localization hooks. Two attribute types tie designer category
 * and description text to the DesignStrings type. Two static holders, DesignStrings and Strings,
 * each keep a settable ResourceManager and a UI culture captured on first read. DesignStrings also
 * exposes one caption string fetched through StringsManager.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Resources;
using System.Globalization;
using System.Runtime.CompilerServices;
using C1.Win.Localization;

namespace C1.Win.Sparkline.Localization {
    /// <summary>
    /// Category attribute that passes DesignStrings as the owning type to the shared base, so every
    /// category name used in this assembly is looked up against the same string class.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName)
            : base(typeof(C1.Win.Sparkline.Localization.DesignStrings), categoryName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(C1.Win.Sparkline.Localization.DesignStrings), key, description)
        {
        }

        /// <summary>
        /// Formats the description before the base call, so the base always receives finished text;
        /// for example "Color of {0}" with arg0 "axis" becomes "Color of axis".
        /// </summary>
        public C1DescriptionAttribute(string key, string formatDescription, string arg0)
            : base(typeof(C1.Win.Sparkline.Localization.DesignStrings), key, String.Format(formatDescription, arg0))
        {
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        private static ResourceManager _rm;
        private static CultureInfo _ci;

        public static ResourceManager ResourceManager
        {
            get => _rm;
            set => _rm = value;
        }

        /// <summary>
        /// Reads CultureInfo.CurrentUICulture on the first call and caches it, so a later change of
        /// the thread's UI culture is not reflected here.
        /// </summary>
        public static CultureInfo UICulture
        {
            get
            {
                if (_ci == null)
                {
                    _ci = CultureInfo.CurrentUICulture;
                }
                return _ci;
            }
        }

        /// <summary>
        /// Passes the getter's own method object to StringsManager, with the English text as the
        /// second argument; "{0}" is left for the caller to fill in.
        /// </summary>
        public static string StrAboutVerbCaption
        {
            get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About {0}"); }
        }
    }

    /// <summary>
    /// Same holder pattern as DesignStrings: a settable ResourceManager and a lazily cached UI
    /// culture, but no string properties yet.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Strings
    {
        private static ResourceManager _rm;
        private static CultureInfo _ci;

        public static ResourceManager ResourceManager
        {
            get => _rm;
            set => _rm = value;
        }

        public static CultureInfo UICulture
        {
            get
            {
                if (_ci == null)
                {
                    _ci = CultureInfo.CurrentUICulture;
                }
                return _ci;
            }
        }
    }
}
