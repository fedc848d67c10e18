/*
 * Reads the bitmap location table of a font and records, for each usable strike, which glyph IDs
 * have an embedded bitmap, so that a lookup by pixels-per-em size and glyph ID can answer quickly.
 * The outer constructor walks the strike records and builds one BitmapPpemTable per record,
 * advancing a shared pointer by reference. Each BitmapPpemTable reads its index subtables, turns
 * every subtable format into lists of glyph ranges, then sorts and merges them into a sorted
 * array. Contains does a binary search over that array. Strikes whose ranges were never read are
 * dropped, so IndexOf returns positions in the filtered array.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
  internal class EmbeddedBitmapPpemTable : IFontTable
  {
    /// <summary>
    /// Orders ranges by first glyph ID only; glyph IDs are 16-bit, so the subtraction cannot
    /// overflow.
    /// </summary>
    private class UCDSetRangeComparer : IComparer<UCDSetRange>
    {
      public int Compare(UCDSetRange x, UCDSetRange y)
      {
        return x.FirstCode - y.FirstCode;
      }
    }

    /// <summary>
    /// One strike: its size and the merged, sorted, non-overlapping glyph ranges that have bitmaps.
    /// </summary>
    internal class BitmapPpemTable
    {
      /// <summary>
      /// Bounds of the whole range array, used to reject codes before the binary search.
      /// </summary>
      private int _firstCode;
      private int _lastCode;
      private int _lastIndex;

      internal int Ppem { get; private set; }

      internal UCDSetRange[] Ranges { get; private set; }

      /// <summary>
      /// Reads one 48-byte strike record at p and leaves p at the next record; the subtable offset
      /// is taken relative to pBase, the start of the location table.
      /// </summary>
      internal unsafe BitmapPpemTable(ref byte* p, byte* pBase)
      {
        int indexSubTableArrayOffset = BE.ReadLONG(p);
        int numberOfIndexSubTables = BE.ReadLONG(p + 8);
        p += 44;
        // Ppem comes from the horizontal size byte at offset 44.
        Ppem = *p;
        // Ranges are read only for square strikes (equal horizontal and vertical ppem) with bit
        // depth 1 and flag bit 0 set; otherwise Ranges stays null and the caller discards this
        // strike.
        if (p[0] == p[1] && p[2] == 1 && (p[3] & 1) != 0)
          ReadSubtableArray(pBase + indexSubTableArrayOffset, numberOfIndexSubTables);
        p += 4;
      }

      /// <summary>
      /// Binary search over Ranges, which ReadSubtableArray leaves sorted and merged. Example:
      /// ranges [3–5], [9–12], code 10: index 0 gives 10 &gt; 5, so min = 1, and range 1 contains
      /// 10, returning true.
      /// </summary>
      internal bool Contains(int code)
      {
        if (code >= _firstCode && code <= _lastCode)
        {
          int min = 0;
          int max = _lastIndex;
          var ranges = Ranges;

          while (min <= max)
          {
            int index = (min + max) >> 1;

            if (code < ranges[index].FirstCode)
              max = index - 1;
            else if (code > ranges[index].LastCode)
              min = index + 1;
            else
              return true;
          }
        }
        return false;
      }

      private unsafe void ReadSubtableArray(byte* p, int count)
      {
        var list = new List<UCDSetRange>();
        // Each entry is 8 bytes: first glyph, last glyph, then a 32-bit offset to its subtable.
        byte* pBase = p; // base offset for indexSubTables is the start of the subtable array

        for (int i = 0; i < count; i++)
        {
          int first = BE.ReadUSHORT_Int(p);
          int last = BE.ReadUSHORT_Int(p + 2);
          byte* pTable = pBase + BE.ReadLONG(p + 4);
          ushort format = BE.ReadUSHORT(pTable);

          switch (format)
          {
            case 1:
              // The count is inclusive, e.g. first 10 and last 14 give 5 glyphs.
              ReadFormat1(list, pTable, first, last - first + 1);
              break;

            case 2:
              // Format 2 gives every glyph in the range an image, so the whole span is one range.
              list.Add(new UCDSetRange(first, last));
              break;

            case 3:
              ReadFormat3(list, pTable, first, last - first + 1);
              break;

            case 4:
              ReadFormat4(list, pTable);
              break;

            case 5:
              ReadFormat5(list, pTable);
              break;

            default:
              // An unknown format is passed to the error helper; if that returns, the entry adds
              // nothing.
              Err.IncorrectLCIndexFormat(format);
              break;
          }
          p += 8;
        }

        // With no ranges, Ranges stays null and the bounds stay 0.
        if (list.Count > 0)
        {
          // sort and merge adjacent ranges
          list.Sort(new UCDSetRangeComparer());
          UCDSetRange.MergeAdjacentRanges(list);

          _lastIndex = list.Count - 1;
          _firstCode = list[0].FirstCode;
          _lastCode = list[_lastIndex].LastCode;

          Ranges = list.ToArray();
        }
      }

      /// <summary>
      /// The table holds count + 1 32-bit offsets starting at byte 8; glyph firstGlyph + i has an
      /// image when offset i + 1 is greater than offset i. Example: offsets 0, 10, 10, 20 with
      /// firstGlyph 5 give ranges [5–5] and [7–7].
      /// </summary>
      private static unsafe void ReadFormat1(List<UCDSetRange> list, byte* p, int firstGlyph, int count)
      {
        UCDSetRange range = new UCDSetRange();
        int curOffset = BE.ReadLONG(p + 8);
        bool started = false;

        p += 12;

        for (int i = 0; i < count; i++)
        {
          int prevOffset = curOffset;
          curOffset = BE.ReadLONG(p);

          if (curOffset > prevOffset) // glyph on
          {
            range.LastCode = firstGlyph + i;
            if (!started)
            {
              range.FirstCode = range.LastCode;
              started = true;
            }
          }
          else if (started) // glyph off
          {
            list.Add(range);
            started = false;
          }

          p += 4;
        }
        if (started)
          list.Add(range);
      }

      /// <summary>
      /// Same scan as ReadFormat1, with 16-bit offsets starting at byte 8.
      /// </summary>
      private static unsafe void ReadFormat3(List<UCDSetRange> list, byte* p, int firstGlyph, int count)
      {
        UCDSetRange range = new UCDSetRange();
        int curOffset = BE.ReadUSHORT_Int(p + 8);
        bool started = false;

        p += 10;

        for (int i = 0; i < count; i++)
        {
          int prevOffset = curOffset;
          curOffset = BE.ReadUSHORT_Int(p);

          if (curOffset > prevOffset) // glyph on
          {
            range.LastCode = firstGlyph + i;
            if (!started)
            {
              range.FirstCode = range.LastCode;
              started = true;
            }
          }
          else if (started) // glyph off
          {
            list.Add(range);
            started = false;
          }

          p += 2;
        }
        if (started)
          list.Add(range);
      }

      /// <summary>
      /// Pairs of glyph ID and 16-bit offset start at byte 12. A glyph has an image when the next
      /// pair's offset is greater than its own. Glyphs with consecutive IDs are joined into one
      /// range.
      /// </summary>
      private static unsafe void ReadFormat4(List<UCDSetRange> list, byte* p)
      {
        UCDSetRange range = new UCDSetRange();
        int numPairs = BE.ReadLONG(p + 8);
        int glyph = BE.ReadUSHORT_Int(p + 12);
        int curOffset = BE.ReadUSHORT_Int(p + 14);
        bool started = false;

        p += 16;

        for (int i = 0; i < numPairs; i++)
        {
          int prevOffset = curOffset;
          curOffset = BE.ReadUSHORT_Int(p + 2);

          if (curOffset > prevOffset)
          {
            if (started)
            {
              if (range.LastCode + 1 == glyph)
                range.LastCode = glyph;
              else
              {
                list.Add(range);
                range.FirstCode = glyph;
                range.LastCode = glyph;
              }
            }
            else
            {
              /* first code on */
              range.FirstCode = glyph;
              range.LastCode = glyph;
              started = true;
            }
          }
          // Read after the offset test because the test applies to the glyph of the previous pair.
          glyph = BE.ReadUSHORT_Int(p);
          p += 4;
        }
        if (started)
          list.Add(range);
      }

      private static unsafe void ReadFormat5(List<UCDSetRange> list, byte* p)
      {
        // Skips the 8-byte header, the 4-byte image size and the 8-byte big metrics to reach the
        // glyph count.
        p += 20;
        int numGlyphs = BE.ReadLONG(p);

        if (numGlyphs > 0)
        {
          p += 4;
          int firstGlyph = BE.ReadUSHORT_Int(p);
          UCDSetRange range = new UCDSetRange(firstGlyph, firstGlyph);
          p += 2;
          for (int i = 1; i < numGlyphs; i++)
          {
            firstGlyph = BE.ReadUSHORT_Int(p);
            // Only a glyph ID that is exactly one above the last one extends the range; any other
            // value starts a new range.
            if (range.LastCode + 1 == firstGlyph)
              range.LastCode = firstGlyph;
            else
            {
              list.Add(range);
              range.FirstCode = firstGlyph;
              range.LastCode = firstGlyph;
            }
            p += 2;
          }
          list.Add(range);
        }
      }
    }

    private BitmapPpemTable[] _ppems;

    internal BitmapPpemTable[] Strikes { get => _ppems; private set => _ppems = value; }

    internal unsafe EmbeddedBitmapPpemTable(byte* pLC)
    {
      // Strike count follows the 4-byte version; the 48-byte records start at byte 8.
      int numStrikes = BE.ReadLONG(pLC + 4);
      var list = new List<BitmapPpemTable>(numStrikes);
      byte* p = pLC + 8;
      for (int i = 0; i < numStrikes; i++)
      {
        BitmapPpemTable table = new BitmapPpemTable(ref p, pLC);
        if (table.Ranges != null)
          list.Add(table);
      }
      Strikes = list.ToArray();
    }

    /// <summary>
    /// Linear search; returns the first strike with that exact ppem, or -1. No nearest-size match
    /// is made.
    /// </summary>
    internal int IndexOf(int ppem)
    {
      var ppems = Strikes;
      for (int i = 0; i < ppems.Length; i++)
      {
        if (ppems[i].Ppem == ppem)
          return i;
      }
      return -1;
    }
  }
}
