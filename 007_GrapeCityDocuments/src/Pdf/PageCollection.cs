/*
 * Builds the document's flat list of pages by walking a PDF page tree, and keeps each page's owner
 * link in step with later list edits. The public Read resets cycle tracking and starts the
 * recursive walk with an empty stack of inherited properties. Each intermediate node pushes the
 * Resources, MediaBox, CropBox and Rotate it declares, so descendant pages can look them up with
 * the nearest ancestor first. Pages are appended depth first in Kids order. The insert, set,
 * remove and clear overrides set or null each page's Owner, calling OnRemoved on pages that leave
 * the list.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace GrapeCity.Documents.Pdf
{
  internal class PageCollection : Collection<Page>, IPdfIndirectSerializableObject
  {
    private PdfDocument _doc;
    internal PdfObjID OldObjID;
    /// <summary>
    /// IDs of page tree nodes on the current recursion path. An ID is removed once its node
    /// finishes, so only a node that is its own ancestor is skipped.
    /// </summary>
    private readonly HashSet<PdfObjID> _nodesInProgress = new HashSet<PdfObjID>();

    internal class InheritedProps : Dictionary<string, object>
    {
    }

    internal class InheritedPropsStack : List<InheritedProps>
    {
      public bool TryGetProp(string key, out object v)
      {
        // Searches from the last-pushed level backward, so the closest ancestor wins. For example,
        // with levels [{Rotate:90}, {Rotate:180}] the lookup returns 180.
        for (int i = this.Count - 1; i >= 0; i--)
        {
          if (this[i].TryGetValue(key, out v))
            return true;
        }
        v = null;
        return false;
      }
    }

    internal PageCollection(PdfDocument doc)
    {
      _doc = doc;
    }

    private void Read(IPdfDictHolder pdh, InheritedPropsStack ips)
    {
      // Add returns false when the ID is already on the path, meaning a Kids array points back to
      // an ancestor. Returning here prevents endless recursion.
      if (!_nodesInProgress.Add(pdh.ObjID))
      {
        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, "Page tree node refers to one of its ancestors in Kids array."));
        return;
      }

      PdfDocument.ParserLog?.BeginParseValue(this.GetType(), pdh);

      var d = pdh.Value;

      // A node without a non-empty Kids array adds no pages and no inherited properties, but is
      // still registered as parsed below.
      if (d.TryGetArray("Kids", out IPdfArrayHolder kidsArray) && kidsArray.Value.Count > 0)
      {
        InheritedProps inheritedProps = new InheritedProps();
        ResourceDictionary rd = d.GetObject<ResourceDictionary, ResourceDictionary, IPdfDictHolder>(Doc, "Resources", ResourceDictionary.Parser.Instance);
        if (rd != null)
        {
          inheritedProps.Add("Resources", rd);
        }

        if (d.TryGetRect("MediaBox", out RectangleF mediaBox))
          inheritedProps.Add("MediaBox", mediaBox);

        if (d.TryGetRect("CropBox", out RectangleF cropBox))
          inheritedProps.Add("CropBox", cropBox);

        if (d.TryGetInt("Rotate", out int rotate))
          inheritedProps.Add("Rotate", rotate);

        // Pushed only when non-empty; the level is popped after the kids are read, so it does not
        // reach later siblings of this node.
        if (inheritedProps.Count > 0)
          ips.Add(inheritedProps);

        for (int i = 0; i < kidsArray.Value.Count; i++)
        {
          // Kids entries that are not dictionaries are passed over without a log entry.
          if (kidsArray.TryGetDict(i, out IPdfDictHolder childHolder))
          {
            var type = childHolder.Value.GetName("Type");
            switch (type)
            {
              case "Pages":
                Read(childHolder, ips);
                break;
              case "Page":
                Page child = new Page();
                // The page is added before it reads, so its Owner is already set while it parses
                // with the current inherited stack.
                Add(child);
                child.Read(Doc, childHolder, ips);
                break;
              default:
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, "Unknown type [" + type + "] of object in Kids array."));
                break;
            }
          }
        }

        // Pops only when a level was pushed above, which keeps the stack balanced across siblings.
        if (inheritedProps.Count > 0)
          ips.RemoveAt(ips.Count - 1);
      }

      // The collection itself is recorded as the parsed object for every page tree node ID
      // visited.
      Doc.Parser.SetParsedObject(pdh.ObjID, this);
      PdfDocument.ParserLog?.EndOperation();
      _nodesInProgress.Remove(pdh.ObjID);
    }

    internal void Read(IPdfDictHolder pdh)
    {
      // Clears IDs left from an earlier read so they cannot be mistaken for ancestors.
      _nodesInProgress.Clear();
      InheritedPropsStack ips = new InheritedPropsStack();
      Read(pdh, ips);
    }

    /// <summary>
    /// Removes all items from the <see cref="GrapeCity.Documents.Pdf.PageCollection"/>.
    /// </summary>
    protected override void ClearItems()
    {
      foreach (var i in this)
      {
        i.OnRemoved();
        i.Owner = null;
      }

      base.ClearItems();
    }

    /// <summary>
    /// Inserts an <see cref="GrapeCity.Documents.Pdf.Page"/> object into the <see cref="GrapeCity.Documents.Pdf.PageCollection"/> at the specified index.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void InsertItem(int index, Page item)
    {
      // A page may have only one owner. Any page that already has one, even this collection, is
      // rejected, so it must be removed first.
      if (item.Owner != null)
        throw new ArgumentException(string.Format(Strings.ItemBelongsToDifferentDocument, typeof(Page).Name));
      item.Owner = this;
      base.InsertItem(index, item);
    }

    /// <summary>
    /// Removes an item with specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to remove.</param>
    protected override void RemoveItem(int index)
    {
      base[index].OnRemoved();
      base[index].Owner = null;
      base.RemoveItem(index);
    }

    /// <summary>
    /// Replaces the item at the specified index with the specified <see cref="GrapeCity.Documents.Pdf.Page"/> item.
    /// </summary>
    /// <param name="index">The zero-based index of the element to replace.</param>
    /// <param name="item">The new value for the <see cref="GrapeCity.Documents.Pdf.Page"/> item.</param>
    protected override void SetItem(int index, Page item)
    {
      base[index].OnRemoved();
      base[index].Owner = null;
      item.Owner = this;
      base.SetItem(index, item);
    }

    public PdfDocument Doc => _doc;

    public Page Last
    {
      get
      {
        // Returns null rather than throwing when the collection is empty.
        if (Count > 0)
          return base[Count - 1];
        else
          return null;
      }
    }

    PdfObjID IPdfIndirectSerializableObject.OldObjID { get => OldObjID; set => OldObjID = value; }

    void IPdfIndirectSerializableObject.Loaded(PdfDocument doc)
    {
    }
  }
}
