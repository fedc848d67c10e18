/*
 * Widget list of one field that keeps each widget's Field back-reference in step. Inserting sets
 * the reference to the owning field, while removing, replacing or clearing sets it to null. A
 * widget already attached to any field, this one included, is rejected. Null entries are allowed
 * and skipped when references are updated.
 */
using System.Collections.ObjectModel;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.AcroForms
{
    // ReSharper disable once CheckNamespace
    internal class FieldWidgetCollection : Collection<Annotations.WidgetAnnotation>
    {
        private Field _owner;

        internal FieldWidgetCollection(Field owner)
        {
            _owner = owner;
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                item.Field = null;
            base.ClearItems();
        }

        protected override void InsertItem(int index, Annotations.WidgetAnnotation item)
        {
            // The check runs before insertion, so a rejected widget leaves the list unchanged.
            if (item != null && item.Field != null)
                throw new System.Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyHasOwner);
            base.InsertItem(index, item);
            if (item != null)
                item.Field = _owner;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item != null)
                item.Field = null;
        }

        protected override void SetItem(int index, Annotations.WidgetAnnotation item)
        {
            if (item != null && item.Field != null)
                throw new System.Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyHasOwner);
            // The new widget is attached before the replaced one is detached; if the new one is
            // rejected, the old keeps its owner.
            var old = this[index];
            base.SetItem(index, item);
            if (item != null)
                item.Field = _owner;
            if (old != null)
                old.Field = null;
        }

        public Field Owner
        {
            get { return _owner; }
        }
    }
}
