using System.ComponentModel;

namespace C1.WPF.Core.DesignTools
{
    /// <summary>
    /// Property grid categories besides those of <see cref="CategoryAttribute"/>.
    /// </summary>
    public class CategoryAttributeEx : CategoryAttribute
    {
        private static CategoryAttributeEx _common;

        public CategoryAttributeEx(string category) : base(category)
        {
        }

        /// <summary>
        /// The category of a control's main properties.
        /// </summary>
        public static CategoryAttributeEx Common
        {
            get { return _common ?? (_common = new CategoryAttributeEx("Common")); }
        }
    }
}
