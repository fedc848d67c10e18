using System;
using System.ComponentModel;

namespace C1.Win.Localization
{
    /// <summary>
    /// Category attribute whose name is read from the resources of a string class,
    /// with the given category name as fallback. The products derive their C1Category from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class C1CategoryAttribute : CategoryAttribute
    {
        private readonly Type _stringsType;
        private readonly string _key;

        /// <summary>
        /// Initializes a new instance whose key is the category name itself.
        /// </summary>
        public C1CategoryAttribute(Type stringsType, string categoryName)
            : this(stringsType, categoryName, categoryName)
        {
        }

        /// <summary>
        /// Initializes a new instance with a key that differs from the category name.
        /// </summary>
        public C1CategoryAttribute(Type stringsType, string key, string categoryName)
            : base(categoryName)
        {
            _stringsType = stringsType;
            _key = key;
        }

        /// <summary>
        /// Looks the category name up in the resources.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return StringsManager.GetString(_stringsType, _key, value);
        }
    }
}
