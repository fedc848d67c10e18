/*
 * Supplies an internal category attribute that always hands DesignStrings to its base as the
 * resource type, plus DesignStrings itself, which exposes an assignable resource manager and a UI
 * culture.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Input.Localization
{
    [AttributeUsage(AttributeTargets.All),
    System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName)
            : base(typeof(DesignStrings), categoryName)
        { ; }
        public C1CategoryAttribute(string key, string categoryName)
            : base(typeof(DesignStrings), key, categoryName)
        { ; }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class DesignStrings
    {
        private static System.Resources.ResourceManager _rm;
        private static CultureInfo _ci;

        /// <summary>
        /// Stays null until a caller assigns it; nothing here creates a manager.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get { return _rm; }
            set { _rm = value; }
        }
        public static CultureInfo UICulture
        { 
            get 
            {
                // Captured from CurrentUICulture on first read and cached, so later changes to the
                // thread's UI culture go unseen.
                if (_ci == null)
                    _ci = System.Globalization.CultureInfo.CurrentUICulture;
                return _ci;
            }
        }
    }
}
