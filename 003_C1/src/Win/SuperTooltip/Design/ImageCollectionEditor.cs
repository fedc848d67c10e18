/*
 * Configures the designer collection editor for image entries: the dialog gets its own title, and
 * each entry is listed by its Key. To add items, it calls ImageEntry.NewEntries(true), which opens
 * a multi-select file dialog and returns an ArrayList of entries. It then passes that list on, so
 * one add action can add several images or none.
 */
namespace C1.Win.SuperTooltip.Design
{
    using System;
    using System.Collections;
    using System.ComponentModel.Design;
    using C1.Win.Design;

    /// <summary>
    /// Used to edit collection of images held by image service component.
    /// </summary>
    internal class ImageCollectionEditor : CollectionEditor
    {
        public ImageCollectionEditor(Type type) : base(type)
        {
        }

        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();
            form.Text = DesignStrings.EditImageCollection;
            return form;
        }

        protected override object CreateInstance(Type type)
        {
            // Returns a list, possibly empty, instead of one entry; GetObjectsFromInstance unpacks
            // it.
            return ImageEntry.NewEntries(true);
        }

        protected override string GetDisplayText(object value)
        {
            ImageEntry entry = value as ImageEntry;
            if (entry != null)
            {
                return entry.Key;
            }
            return String.Empty;
        }

        protected override IList GetObjectsFromInstance(object instance)
        {
            // Returns null when the instance is not an ArrayList.
            return instance as ArrayList;
        }
    }
}
