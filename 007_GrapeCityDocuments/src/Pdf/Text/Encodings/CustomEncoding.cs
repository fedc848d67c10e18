/*
 * Builds an encoding by copying a base encoding's code-to-glyph-name, glyph-name-to-code and
 * code-to-Unicode tables, then passing each entry of Differences to Register on top of those
 * copies.
 */
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text.Encodings
{
  internal class CustomEncoding : Encoding
  {
    private PdfObjID _oldObjID;
    public Encoding BaseEncoding;
    /// <summary>
    /// Keys are character codes. Being a SortedList, Update visits them in ascending code order.
    /// </summary>
    public readonly SortedList<int, string> Differences = new SortedList<int, string>();

    /// <summary>
    /// BaseEncoding stays null here, so it must be assigned before Update is called.
    /// </summary>
    public CustomEncoding()
    {
    }

    public CustomEncoding(Encoding baseEncoding)
    {
      BaseEncoding = baseEncoding;
      Update();
    }

    internal override PdfObjID OldObjID
    {
      get => _oldObjID;
      set => _oldObjID = value;
    }

    public void Update()
    {
      // The clones and the new dictionary keep later registrations from changing the base
      // encoding's own tables.
      CodeToGlyphName = (string[])BaseEncoding.CodeToGlyphName.Clone();
      GlyphNameToCode = new Dictionary<string, byte>();
      foreach (var kvp in BaseEncoding.GlyphNameToCode)
        GlyphNameToCode.Add(kvp.Key, kvp.Value);
      CodeToUnicode = (string[])BaseEncoding.CodeToUnicode.Clone();


      for (int i = 0; i < Differences.Count; i++)
      {
        // The byte cast keeps only the low eight bits, so a key of 256 registers as code 0.
        Register((byte)Differences.Keys[i], Differences.Values[i]);
      }
    }
  }
}
