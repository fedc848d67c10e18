using System;
using Microsoft.DotNet.DesignTools.Client.Editors;

namespace C1.Win.Design.Client.Editors.FlexGrid
{
    /// <summary>
    /// Client counterpart of the server's FlexGridStyleCollectionEditor, routed by type name.
    /// </summary>
    internal class FlexGridStyleCollectionEditor : CollectionEditor
    {
        public FlexGridStyleCollectionEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// The name the server's editor factory is exported under.
        /// </summary>
        protected override string Name => "FlexGridStyleCollectionEditor";
    }
}
