/*
 * Collection editor that adds nothing to CollectionEditor except reporting the name
 * "IconCollectionEditor"; the routing provider maps the server's IconCollectionEditor to it.
 */
using System;
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using Microsoft.DotNet.DesignTools.Client.Editors;
using System.Composition;
using Microsoft.VisualStudio.WinForms.RemoteClient.TypeRouting;

namespace C1.Win.Design.Client.Editors.Win
{
    internal class IconCollectionEditor : CollectionEditor
    {
        public IconCollectionEditor(Type type) : base(type)
        {
        }

        protected override string Name => "IconCollectionEditor";
    }
}
