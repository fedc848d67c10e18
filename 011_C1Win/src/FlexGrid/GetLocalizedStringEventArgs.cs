using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the GetLocalizedString event.
    /// </summary>
    public class GetLocalizedStringEventArgs : EventArgs
    {
        internal GetLocalizedStringEventArgs(string value, string componentName, Control parent, Component component)
        {
            Value = value;
            ComponentName = componentName;
            Parent = parent;
            Component = component;
        }

        /// <summary>Gets or sets the string; a handler replaces it with its localized form.</summary>
        public string Value { get; set; }
        /// <summary>Gets the name of the component that shows the string.</summary>
        public string ComponentName { get; }
        /// <summary>Gets the parent of the component.</summary>
        public Control Parent { get; }
        /// <summary>Gets the component that shows the string.</summary>
        public Component Component { get; }
    }

    /// <summary>
    /// Represents the method that handles the GetLocalizedString event.
    /// </summary>
    public delegate void GetLocalizedStringEventHandler(object sender, GetLocalizedStringEventArgs e);
}
