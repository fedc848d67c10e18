using System;

namespace C1.Win.FlexGrid.Util.Styles
{
    /// <summary>
    /// Provides data for the Changed event of a style.
    /// </summary>
    internal class StyleEventArgs : EventArgs
    {
        internal Style style;

        internal StyleEventArgs(Style s)
        {
            style = s;
        }
    }

    /// <summary>
    /// Represents the method that handles the Changed event of a style.
    /// </summary>
    internal delegate void StyleEventHandler(object sender, StyleEventArgs e);
}
