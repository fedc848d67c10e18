/*
 * Base for objects written as indirect PDF objects. It holds the object ID they were parsed with
 * and a set of bit flags, and exposes that ID and a load hook through an interface hidden from
 * editors.
 */
#nullable enable

using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Writer
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  interface IPdfIndirectSerializableObject
  {
    PdfObjID OldObjID { get; set; }

    void Loaded(PdfDocument doc);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  abstract class PdfIndirectSerializableObject : IPdfIndirectSerializableObject
  {
    internal const int c_flgChanged = 0x01;
    /// <summary>
    /// New instances start flagged as changed; c_flgMax marks the highest flag bit defined here.
    /// </summary>
    internal int mi_PdfFlags = c_flgChanged;

    internal const int c_flgWasLoaded = 0x02;
    internal const int c_flgMax = c_flgWasLoaded;

    internal PdfObjID OldObjID;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfObjID ParsedObjID => OldObjID;
    PdfObjID IPdfIndirectSerializableObject.OldObjID
    {
      get => OldObjID;
      set => OldObjID = value;
    }

    internal virtual void Loaded(PdfDocument doc)
    {
    }
    void IPdfIndirectSerializableObject.Loaded(PdfDocument doc) => Loaded(doc);
  }
}
