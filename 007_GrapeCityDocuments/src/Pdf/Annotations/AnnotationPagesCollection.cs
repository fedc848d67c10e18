/*
 * Lists the pages one annotation is placed on, mirroring AnnotationCollection from the other side:
 * each insert, replace, remove or clear also updates the affected page's mi_Annotations and raises
 * its OnChanged, unless IsUpdating is true. It also gives AnnotationBase.Page its single-page
 * behavior through RemoveAllExcept.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Annotations
{
  class AnnotationPagesCollection : GrapeCity.Documents.Common.OwnedCollectionBase<Page>
  {
    internal AnnotationPagesCollection(AnnotationBase owner)
    {
      this.Owner = owner;
    }


    protected override void ClearItems()
    {
      if (!this.IsUpdating())
      {
        foreach (Page page in (ICollection<Page>) this)
        {
          page.mi_Annotations.RemoveSilent(this.Owner);
          page.mi_Annotations.OnChanged();
        }
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, Page item)
    {
      if (item == null)
        throw new ArgumentNullException();
      if (this.Contains(item))
        throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);
      // The annotation's Doc comes from its first page, so an empty list accepts any page; once it
      // has pages, a new page must belong to the same document.
      if (this.Doc != null && (object) this.Doc != (object) item.Doc)
        throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, (object) item.GetType().ToString()));
      if (!this.IsUpdating())
      {
        item.mi_Annotations.AddSilent(this.Owner);
        item.mi_Annotations.OnChanged();
      }
      base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
      Page page = this[index];
      base.RemoveItem(index);
      if (!this.IsUpdating())
      {
        page.mi_Annotations.RemoveSilent(this.Owner);
        page.mi_Annotations.OnChanged();
      }
    }

    protected override void SetItem(int index, Page item)
    {
      if (item == null)
        throw new ArgumentNullException();
      // Checks the document before the same-item shortcut, so even reassigning the page already in
      // the slot must pass it.
      if (this.Doc != null && (object) this.Doc != (object) item.Doc)
        throw new Exception(string.Format(Pdf.Localization.Strings.ItemBelongsToDifferentDocument, (object) item.GetType().ToString()));
      // Kept so the replaced page can be unlinked after base.SetItem.
      Page page = this[index];
      if ((object) page == (object) item)
        return;
      if (this.Contains(item))
        throw new Exception(GrapeCity.Documents.Common.Localization.Strings.ItemAlreadyExistsInTheCollection);
      if (!this.IsUpdating())
      {
        item.mi_Annotations.AddSilent(this.Owner);
        item.mi_Annotations.OnChanged();
      }
      base.SetItem(index, item);
      if (this.IsUpdating())
        return;
      page.mi_Annotations.RemoveSilent(this.Owner);
      page.mi_Annotations.OnChanged();
    }

    public new AnnotationBase Owner
    {
      get
      {
        return (AnnotationBase) base.Owner;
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

    /// <summary>
    /// Walks backwards so each RemoveAt doesn't shift entries still to be checked; every removal
    /// goes through RemoveItem and unlinks that page. If item is not in the list, the list ends
    /// empty.
    /// </summary>
    public void RemoveAllExcept(Page item)
    {
      for (int index = this.Count - 1; index >= 0; --index)
      {
        if ((object) this[index] != (object) item)
          this.RemoveAt(index);
      }
    }
  }
}
