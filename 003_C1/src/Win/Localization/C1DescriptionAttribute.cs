using System;
using System.ComponentModel;

namespace C1.Win.Localization
{
    /// <summary>
    /// Description attribute whose text is read under a key from the resources of a string class,
    /// with the given description as fallback. The products derive their C1Description from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class C1DescriptionAttribute : DescriptionAttribute
    {
        private readonly Type _stringsType;
        private readonly string _key;
        private bool _localized;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1DescriptionAttribute"/> class.
        /// </summary>
        public C1DescriptionAttribute(Type stringsType, string key, string description)
            : base(description)
        {
            _stringsType = stringsType;
            _key = key;
        }

        /// <summary>
        /// Gets the localized description.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!_localized)
                {
                    _localized = true;
                    DescriptionValue = StringsManager.GetString(_stringsType, _key, base.Description);
                }
                return base.Description;
            }
        }
    }
}
