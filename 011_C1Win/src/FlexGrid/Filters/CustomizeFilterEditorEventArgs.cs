using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the CustomizeFilterEditor event.
    /// </summary>
    public class CustomizeFilterEditorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Represents the method that handles the CustomizeFilterEditor event.
    /// </summary>
    public delegate void CustomizeFilterEditorEventHandler(object sender, CustomizeFilterEditorEventArgs e);
}
