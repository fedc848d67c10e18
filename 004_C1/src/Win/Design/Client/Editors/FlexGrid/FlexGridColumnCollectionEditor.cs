using System;
using Microsoft.DotNet.DesignTools.Client.Editors;

namespace C1.Win.Design.Client.Editors.FlexGrid
{
    /// <summary>
    /// Client counterpart of the server's FlexGridColumnCollectionEditor, routed by type name.
    /// </summary>
    internal class FlexGridColumnCollectionEditor : CollectionEditor
    {
        public FlexGridColumnCollectionEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// The name the server's editor factory is exported under.
        /// </summary>
        protected override string Name => "FlexGridColumnCollectionEditor";
    }
}
