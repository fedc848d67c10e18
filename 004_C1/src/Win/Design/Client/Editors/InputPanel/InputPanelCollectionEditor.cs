using System;
using Microsoft.DotNet.DesignTools.Client.Editors;

namespace C1.Win.Design.Client.Editors.InputPanel
{
    /// <summary>
    /// Client counterpart of the server's InputPanelCollectionEditor, routed by type name.
    /// </summary>
    internal class InputPanelCollectionEditor : CollectionEditor
    {
        public InputPanelCollectionEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// The name the server's editor factory is exported under.
        /// </summary>
        protected override string Name => "InputPanelCollectionEditor";
    }
}
