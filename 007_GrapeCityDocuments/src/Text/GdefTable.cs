/*
 * Parses a font's GDEF table into glyph classes, attachment point lists, ligature caret values, a
 * mark attachment class definition and mark glyph sets. The constructor reads the 16-bit offsets
 * in the header and calls a reader for each subtable whose offset is not zero. Each reader fills
 * its own fields, so subtables that are absent leave their properties null. Entries in the
 * attachment and caret arrays line up by index with the glyphs of their coverage table.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
namespace GrapeCity.Documents.Text
{
  internal class GdefTable : IFontTable
  {
    /// <summary>
    /// Holds either a design-unit coordinate or a contour point index; UseCPI tells which field is
    /// set, and the other one stays 0.
    /// </summary>
    public class CaretValue
    {
      private readonly short _coordinate;

      private readonly ushort _contourPointIndex;

      private readonly bool _useCPI;

      /// <summary>
      /// The device table argument is not stored.
      /// </summary>
      internal CaretValue(short coordinate, object deviceTable) { _coordinate = coordinate; }

      internal CaretValue(ushort contourPointIndex)
      {
        _contourPointIndex = contourPointIndex;
        _useCPI = true;
      }

      public bool UseCPI => _useCPI;

      public int Coordinate => _coordinate;

      public int ContourPointIndex => _contourPointIndex;
    }

    private GlyphClassDef[] _classDefs;
    private ushort[][] _attachPointIndices;
    private TU.CoverageTable _attachPointGlyphIDs;
    private CaretValue[][] _ligCaretValues;
    private TU.CoverageTable _ligCaretGlyphIDs;
    private readonly TU.ClassDefTable _markAttachClassDef;
    private TU.CoverageTable[] _markGlyphSets;

    internal unsafe GdefTable(byte* p, int numGlyphs)
    {
      uint version = BE.ReadULONG(p);
      int offset = BE.ReadUSHORT_Int(p + 4);

      if (offset != 0)
        ReadClassDefs(p + offset, numGlyphs);

      offset = BE.ReadUSHORT_Int(p + 6);
      if (offset != 0)
        ReadAttachList(p + offset);

      offset = BE.ReadUSHORT_Int(p + 8);
      if (offset != 0)
        ReadLigCaretList(p + offset);

      offset = BE.ReadUSHORT_Int(p + 10);
      if (offset != 0)
        _markAttachClassDef = new TU.ClassDefTable(p + offset, false);

      // 0x00010002 is version 1.2, the first version whose header has the mark glyph sets offset
      // at byte 12.
      if (version >= 0x00010002)
      {
        offset = BE.ReadUSHORT_Int(p + 12);
        if (offset != 0)
          ReadMarkGlyphSets(p + offset);
      }
    }

    public GlyphClassDef[] ClassDefs => _classDefs;

    public TU.CoverageTable AttachPointGlyphIDs => _attachPointGlyphIDs;

    public ushort[][] AttachPointIndices => _attachPointIndices;

    public TU.CoverageTable LigCaretGlyphIDs => _ligCaretGlyphIDs;

    public CaretValue[][] LigCaretValues => _ligCaretValues;

    public TU.ClassDefTable MarkAttachClassDef
      => _markAttachClassDef;

    public TU.CoverageTable[] MarkGlyphSets => _markGlyphSets;

    /// <summary>
    /// Builds an array indexed by glyph ID; glyphs the table doesn't list keep class 0. If the
    /// table lists no glyphs, _classDefs stays null.
    /// </summary>
    private unsafe void ReadClassDefs(byte* p, int numGlyphs)
    {
      int format = BE.ReadUSHORT_Int(p);

      if (format == 1)
      {
        int startGlyphID = BE.ReadUSHORT_Int(p + 2);
        int count = BE.ReadUSHORT_Int(p + 4);
        if (count == 0)
          return;
        // Class values are big-endian 16-bit; starting at byte 7 and stepping by 2 reads the low
        // byte of each value.
        p += 7;
        _classDefs = new GlyphClassDef[numGlyphs];
        for (int i = 0; i < count; i++, p += 2)
          _classDefs[startGlyphID + i] = (GlyphClassDef)p[0];
      }
      else if (format == 2)
      {
        int numRanges = BE.ReadUSHORT_Int(p + 2);
        if (numRanges == 0)
          return;
        p += 4;
        _classDefs = new GlyphClassDef[numGlyphs];
        for (int i = 0; i < numRanges; i++, p += 6)
        {
          int firstGlyph = BE.ReadUSHORT_Int(p);
          int lastGlyph = BE.ReadUSHORT_Int(p + 2);
          // Each 6-byte range is start, end and class; byte 5 is the low byte of the class.
          GlyphClassDef cls = (GlyphClassDef)p[5];
          for (int j = firstGlyph; j <= lastGlyph; j++)
            _classDefs[j] = cls;
        }
      }
    }

    /// <summary>
    /// Layout: coverage offset, glyph count, then one offset per glyph to a list made of a point
    /// count and point indices. All offsets are relative to p.
    /// </summary>
    private unsafe void ReadAttachList(byte* p)
    {
      int offset = BE.ReadUSHORT_Int(p);
      _attachPointGlyphIDs = new TU.CoverageTable(p + offset);
      int count = BE.ReadUSHORT_Int(p + 2);

      // A count that differs from the coverage size is reported, and the header count is still
      // used to read entries.
      if (_attachPointGlyphIDs.GlyphCount != count)
        Err.InconsistentCoverageGlyphCount(_attachPointGlyphIDs.GlyphCount, count);

      var atchIndices = new ushort[count][];
      _attachPointIndices = atchIndices;
      for (int i = 0; i < count; i++)
      {
        // The offset array starts at byte 4, so entry i is at 4 + 2i.
        byte* p2 = p + BE.ReadUSHORT_Int(p, (i << 1) + 4);
        int count2 = BE.ReadUSHORT_Int(p2);
        p2 += 2;
        var indices = new ushort[count2];
        atchIndices[i] = indices;
        for (int j = 0; j < count2; j++)
          indices[j] = BE.ReadUSHORT(p2, j << 1);
      }
    }

    /// <summary>
    /// Same layout as the attach list, but each per-glyph table holds a caret count and offsets,
    /// relative to that table, to its caret values.
    /// </summary>
    private unsafe void ReadLigCaretList(byte* p)
    {
      int offset = BE.ReadUSHORT_Int(p);
      _ligCaretGlyphIDs = new TU.CoverageTable(p + offset);
      int count = BE.ReadUSHORT_Int(p + 2);
      if (_ligCaretGlyphIDs.GlyphCount != count)
        Err.InconsistentCoverageGlyphCount(_ligCaretGlyphIDs.GlyphCount, count);

      var carets = new CaretValue[count][];
      _ligCaretValues = carets;
      for (int i = 0; i < count; i++)
      {
        byte* pLig = p + BE.ReadUSHORT_Int(p, (i << 1) + 4);
        int numExtraDivisions = BE.ReadUSHORT_Int(pLig);
        var cvs = new CaretValue[numExtraDivisions];
        carets[i] = cvs;
        for (int j = 0; j < numExtraDivisions; j++)
          cvs[j] = ReadCaretValue(pLig + BE.ReadUSHORT_Int(pLig, (j << 1) + 2));
      }
    }

    /// <summary>
    /// Formats 1 and 3 both give a coordinate; the device table of format 3 is not read. Format 2
    /// gives a contour point index. Any other format yields null in the caret array.
    /// </summary>
    private unsafe CaretValue ReadCaretValue(byte* p)
    {
      int format = BE.ReadUSHORT_Int(p);

      if (format == 1)
      {
        return new CaretValue(BE.ReadSHORT(p + 2), null);
      }

      if (format == 2)
      {
        return new CaretValue(BE.ReadUSHORT(p + 2));
      }

      if (format == 3)
      {
        return new CaretValue(BE.ReadSHORT(p + 2), null);
      }

      return null;
    }

    /// <summary>
    /// Only format 1 is read; otherwise _markGlyphSets stays null. Coverage offsets are 32-bit,
    /// start at byte 4, and are relative to p.
    /// </summary>
    private unsafe void ReadMarkGlyphSets(byte* p)
    {
      int format = BE.ReadUSHORT_Int(p);

      if (format != 1)
        return;

      int count = BE.ReadUSHORT_Int(p + 2);
      _markGlyphSets = new TU.CoverageTable[count];

      for (int i = 0; i < count; i++)
      {
        _markGlyphSets[i] = new TU.CoverageTable(p + BE.ReadLONG(p, (i << 2) + 4));
      }
    }
  }
}
