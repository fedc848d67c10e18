/*
 * Lists the annotations placed on one page and keeps each annotation's own page list in step with
 * it. Adding, replacing, removing or clearing items also adds or removes the owning page in the
 * affected annotation's mi_Pages and raises its OnChanged, except while IsUpdating is true. Null
 * items, items already in the list and items from a different document are rejected.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Annotations
{
  class AnnotationCollection : GrapeCity.Documents.Common.OwnedCollectionBase<AnnotationBase>
  {
    internal AnnotationCollection(Page owner)
    {
      this.Owner = owner;
    }


    protected override void ClearItems()
    {
      // Every annotation is unlinked from this page before the list is emptied, since afterwards
      // they can no longer be enumerated.
      if (!this.IsUpdating())
      {
        foreach (AnnotationBase annotationBase in (ICollection<AnnotationBase>) this)
        {
          annotationBase.mi_Pages.RemoveSilent(this.Owner);
          annotationBase.mi_Pages.OnChanged();
        }
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, AnnotationBase item)
    {
      if (item == null)
        throw new ArgumentNullException();
      if (this.Contains(item))
        throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);
      // Throws only when both documents are known and differ; an annotation not yet on any page
      // has no Doc and is accepted.
      if (this.Doc != null && item.Doc != null && (object) this.Doc != (object) item.Doc)
        throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, (object) item.GetType().ToString()));
      if (!this.IsUpdating())
      {
        item.mi_Pages.AddSilent(this.Owner);
        item.mi_Pages.OnChanged();
      }
      base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
      // Read before removal so the annotation can still be unlinked afterwards.
      AnnotationBase annotationBase = this[index];
      base.RemoveItem(index);
      if (!this.IsUpdating())
      {
        annotationBase.mi_Pages.RemoveSilent(this.Owner);
        annotationBase.mi_Pages.OnChanged();
      }
    }

    protected override void SetItem(int index, AnnotationBase item)
    {
      if (item == null)
        throw new ArgumentNullException();
      // Unlike InsertItem, setting a slot to the item it already holds is allowed and changes
      // nothing; an item present at another index is rejected.
      if ((object) this[index] == (object) item)
        return;
      if (this.Contains(item))
        throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);
      if (this.Doc != null && item.Doc != null && (object) this.Doc != (object) item.Doc)
        throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, (object) item.GetType().ToString()));
      // The new item is linked before the slot is replaced and the old one is unlinked after, so
      // the page stays in the mi_Pages of whichever annotation currently holds the slot.
      AnnotationBase annotationBase = this[index];
      if (!this.IsUpdating())
      {
        item.mi_Pages.AddSilent(this.Owner);
        item.mi_Pages.OnChanged();
      }
      base.SetItem(index, item);
      if (this.IsUpdating())
        return;
      annotationBase.mi_Pages.RemoveSilent(this.Owner);
      annotationBase.mi_Pages.OnChanged();
    }

    public new Page Owner
    {
      get
      {
        return (Page) base.Owner;
      }
      private set
      {
        base.Owner = value;
      }
    }

    public PdfDocument Doc
    {
      get
      {
        if (this.Owner != null)
          return this.Owner.Doc;
        return (PdfDocument) null;
      }
    }
  }
}
