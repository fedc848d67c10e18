using System;
using Microsoft.DotNet.DesignTools.Client.Editors;

namespace C1.Win.Design.Client.Editors.Ribbon
{
    /// <summary>
    /// Client counterpart of the server's RibbonGalleryItemCollectionEditor, routed by type name.
    /// </summary>
    internal class RibbonGalleryItemCollectionEditor : CollectionEditor
    {
        public RibbonGalleryItemCollectionEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// The name the server's editor factory is exported under.
        /// </summary>
        protected override string Name => "RibbonGalleryItemCollectionEditor";
    }
}
