using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the CustomizeFilterEditor event: the editor about to be shown for a column.
    /// </summary>
    public class CustomizeFilterEditorEventArgs : EventArgs
    {
        internal CustomizeFilterEditorEventArgs(int col, Form editor)
        {
            Col = col;
            Editor = editor;
        }

        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }

        /// <summary>Gets the editor form.</summary>
        public Form Editor { get; }
    }

    /// <summary>
    /// Represents the method that handles the CustomizeFilterEditor event.
    /// </summary>
    public delegate void CustomizeFilterEditorEventHandler(object sender, CustomizeFilterEditorEventArgs e);
}
