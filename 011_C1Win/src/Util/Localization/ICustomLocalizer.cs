using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Util.Localization
{
    /// <summary>
    /// A control that localizes the strings of its parts (such as the column filters) itself.
    /// </summary>
    internal interface ICustomLocalizer
    {
        /// <summary>
        /// Gets the language the parts are shown in.
        /// </summary>
        Language GetLanguage();

        /// <summary>
        /// Gets the localized form of a string shown by a part.
        /// </summary>
        string GetLocalizedString(string value, string componentName, Control parent, Component component);
    }
}
