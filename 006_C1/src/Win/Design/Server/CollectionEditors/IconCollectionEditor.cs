/*
 * Provides a collection editor for icon lists that adds one item at a time and offers bitmap, font
 * and path icon types. Each new C1Icon it creates gets a default 16 by 16 size. A nested factory,
 * exported under the name "IconCollectionEditor", creates this editor for the design-tools host.
 */
using System;
using C1.Framework;
using Microsoft.DotNet.DesignTools.Editors;

namespace C1.Win.Design.Server.CollectionEditors
{
    internal class IconCollectionEditor : CollectionEditor
    {
        public IconCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override object CreateInstance(Type itemType)
        {
            // Using "as" means a result that is not a C1Icon skips the default size and is
            // returned as it was created, including null.
            var icon = base.CreateInstance(itemType) as C1Icon;
            if (icon != null)
            {
                icon.Size = new System.Drawing.Size(16, 16);
            }
            return icon;
        }

        protected override Type[] CreateNewItemTypes()
        {
            return new[]
            {
                typeof(C1BitmapIcon), typeof(C1FontIcon), typeof(C1PathIcon)
            };
        }

        [ExportCollectionEditorFactory("IconCollectionEditor")]
        class Factory : CollectionEditorFactory
        {
            public override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new IconCollectionEditor(serviceProvider, collectionType);
            }
        }
    }
}
