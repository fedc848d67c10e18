using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.Localization
{
    /// <summary>
    /// Looks up the localized strings of a product's string classes (Strings, DesignStrings, ...).
    /// The outermost declaring class holds the static ResourceManager and UICulture properties;
    /// the key of a string is the path of nested classes below it plus the property name,
    /// for example "MiscStrings.ErrNullArg".
    /// </summary>
    public static class StringsManager
    {
        /// <summary>
        /// Gets the string of the property whose getter is <paramref name="method"/>,
        /// or <paramref name="defaultValue"/> when no resource holds it.
        /// </summary>
        public static string GetString(MethodBase method, string defaultValue)
        {
            string name = method.Name.StartsWith("get_", StringComparison.Ordinal) ? method.Name.Substring(4) : method.Name;
            Type type = method.DeclaringType;
            while (type.DeclaringType != null)
            {
                name = type.Name + "." + name;
                type = type.DeclaringType;
            }
            return GetString(type, name, defaultValue);
        }

        /// <summary>
        /// Gets the string stored under <paramref name="key"/> in the resources of the outermost class of
        /// <paramref name="type"/>, or <paramref name="defaultValue"/> when none is there.
        /// </summary>
        public static string GetCustomString(Type type, string key, string defaultValue)
        {
            while (type.DeclaringType != null)
                type = type.DeclaringType;
            return GetString(type, key, defaultValue);
        }

        internal static string GetString(Type stringsType, string key, string defaultValue)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo rmProp = stringsType.GetProperty("ResourceManager", flags);
            ResourceManager rm = rmProp != null ? rmProp.GetValue(null, null) as ResourceManager : null;
            if (rm == null || string.IsNullOrEmpty(key))
                return defaultValue;
            PropertyInfo ciProp = stringsType.GetProperty("UICulture", flags);
            CultureInfo ci = ciProp != null ? ciProp.GetValue(null, null) as CultureInfo : null;
            string s;
            try
            {
                s = rm.GetString(key, ci ?? CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                s = null;
            }
            return s ?? defaultValue;
        }
    }
}
