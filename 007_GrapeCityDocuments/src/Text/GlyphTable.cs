/*
 * Loads every glyph of a TrueType glyf table as raw bytes, using loca offsets, and keeps each
 * glyph's bounding box and, for composite glyphs, its component glyph IDs. AppendComponentGlyphIDs
 * grows a set of glyph IDs to include all nested components. Serialize then writes the glyf table
 * for that set and a matching loca table, choosing short or long offsets from the final size. Call
 * AppendComponentGlyphIDs before Serialize so that no component is left out of the subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Text
{
  internal class GlyphTable : IFontTable
  {
    private const int FLAG_Arg1And2AreWords = 1;
    private const int FLAG_WeHaveAScale = 8;
    private const int FLAG_MoreComponents = 0x20;
    private const int FLAG_WeHaveAnXAndYScale = 0x40;
    private const int FLAG_WeHaveATwoByTwo = 0x80;

    public class Glyph
    {
      private readonly byte[] _bytes;
      private ushort[] _glyphIndices;
      private short _xMin;
      private short _yMin;
      private short _xMax;
      private short _yMax;

      internal Glyph(byte[] bytes)
      {
        _bytes = bytes;
      }

      public byte[] Bytes => _bytes;

      public bool Composite => _glyphIndices != null;

      public ushort[] GlyphIndices
      {
        get => _glyphIndices;
        internal set => _glyphIndices = value;
      }

      public short XMin
      {
        get => _xMin;
        internal set => _xMin = value;
      }

      public short YMin
      {
        get => _yMin;
        internal set => _yMin = value;
      }

      public short XMax
      {
        get => _xMax;
        internal set => _xMax = value;
      }

      public short YMax
      {
        get => _yMax;
        internal set => _yMax = value;
      }

      private bool _inGetContours;

      /// <summary>
      /// Adds this composite's components and, through recursion, their components. The flag breaks
      /// cycles where a glyph refers back to itself.
      /// </summary>
      internal void AppendComponentGlyphIDs(HashSet<ushort> glyphIDs, Glyph[] glyphs)
      {
        if (_inGetContours)  // avoid infinite recursion
          return;
        _inGetContours = true;
        try
        {
          foreach (ushort gid in _glyphIndices)
          {
            glyphIDs.Add(gid);
            Glyph g = glyphs[gid];
            if (g != null && g.Composite)
              g.AppendComponentGlyphIDs(glyphIDs, glyphs);
          }
        }
        finally { _inGetContours = false; }
      }
    }

    private readonly Glyph[] _glyphs;

    internal unsafe GlyphTable(byte* p, LocaTable loca, int numGlyphs)
    {
      _glyphs = new Glyph[numGlyphs];
      List<ushort> components = null;
      int len;
      int[] offsets = loca.Offsets;

      for (int i = 0; i < numGlyphs; i++)
      {
        // A glyph with a zero or negative length stays null.
        len = offsets[i + 1] - offsets[i];
        if (len <= 0)
          continue;
        byte* pGlyph = p + offsets[i];
        Glyph g = new Glyph(U.ReadBytes(pGlyph, len));
        _glyphs[i] = g;
        g.XMin = BE.ReadSHORT(pGlyph + 2);
        g.YMin = BE.ReadSHORT(pGlyph + 4);
        g.XMax = BE.ReadSHORT(pGlyph + 6);
        g.YMax = BE.ReadSHORT(pGlyph + 8);
        // A negative contour count marks a composite glyph.
        if (BE.ReadSHORT_Int(pGlyph) < 0)
        {
          if (components == null)
            components = new List<ushort>();
          else
            components.Clear();
          // composite glyph
          pGlyph += 10;
          // Each component record is flags, glyph ID and two arguments (words if bit 0 is set,
          // else bytes), then an optional scale of 2, 4 or 8 bytes; the last record has
          // MoreComponents clear.
          while (true)
          {
            int flags = BE.ReadUSHORT_Int(pGlyph);
            components.Add(BE.ReadUSHORT(pGlyph + 2));
            if ((flags & FLAG_MoreComponents) == 0)
              break;
            if ((flags & 1) != 0)
            {
              pGlyph += 8;
            }
            else
            {
              pGlyph += 6;
            }
            if ((flags & FLAG_WeHaveAScale) != 0)
            {
              pGlyph += 2;
            }
            else if ((flags & FLAG_WeHaveAnXAndYScale) != 0)
            {
              pGlyph += 4;
            }
            else if ((flags & FLAG_WeHaveATwoByTwo) != 0)
            {
              pGlyph += 8;
            }
          }
          g.GlyphIndices = components.ToArray();
        }
      }
    }

    public Glyph[] Glyphs => _glyphs;

    /// <summary>
    /// Glyphs not in glyphIDs keep their loca slot but get zero length, because offsets[i] is set
    /// before they are skipped. A null glyphIDs writes every glyph.
    /// </summary>
    internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs, ref bool longOffsets)
    {
      int cntGlyphs = _glyphs.Length;
      int[] offsets = new int[cntGlyphs + 1];
      int glyphsStart = fw.NextPosition;
      TableRec tableRec = new TableRec
      {
        Tag = TableTag.glyf,
        Offset = glyphsStart
      };
      int glyphOffset = 0;
      for (int i = 0; i < cntGlyphs; i++)
      {
        offsets[i] = glyphOffset;
        var glyph = _glyphs[i];
        if (glyph == null)
          continue;
        if (glyphIDs != null && !glyphIDs.Contains((ushort)i))
          continue;
        fw.WriteDATA(glyph.Bytes);
        glyphOffset = fw.NextPosition - glyphsStart;
        // Each glyph is padded to an even length so that short loca entries, which store offset /
        // 2, stay exact.
        if ((glyphOffset & 1) != 0)
        {
          fw.WriteBYTE(0);
          ++glyphOffset;
        }
      }
      offsets[cntGlyphs] = glyphOffset;
      tableRec.Length = glyphOffset;
      tables.Add(tableRec);
      fw.PadToFourBytePosition();

      // Long offsets are needed once half the size exceeds 0xFFFF; e.g. 140000 bytes gives 70000,
      // which needs long offsets.
      longOffsets = ((glyphOffset >> 1) > 0xffff);

      glyphsStart = fw.NextPosition;
      tableRec = new TableRec
      {
        Tag = TableTag.loca,
        Offset = glyphsStart
      };

      if (!longOffsets)
      {
        for (var i = 0; i < offsets.Length; i++)
          fw.WriteInt_USHORT(offsets[i] >> 1);
      }
      else
      {
        for (var i = 0; i < offsets.Length; i++)
          fw.WriteLONG(offsets[i]);
      }

      tableRec.Length = fw.NextPosition - glyphsStart;
      tables.Add(tableRec);
      fw.PadToFourBytePosition();
    }

    /// <summary>
    /// The lock keeps calls on this table apart, since the recursion guard is shared state on each
    /// glyph.
    /// </summary>
    internal void AppendComponentGlyphIDs(HashSet<ushort> glyphIDs)
    {
      lock (this)
      {
        var glyphs = _glyphs;
        for (int i = 0; i < glyphs.Length; i++)
        {
          Glyph glyph = glyphs[i];
          if (glyph != null && glyph.Composite && glyphIDs.Contains((ushort)i))
            glyph.AppendComponentGlyphIDs(glyphIDs, glyphs);
        }
      }
    }
  }
}
