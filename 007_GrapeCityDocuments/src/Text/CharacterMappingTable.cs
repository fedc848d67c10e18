/*
 * Parses a font's cmap table from a raw pointer, picks which subtables to keep by format and
 * platform/encoding pair, maps character codes to glyph IDs, and writes the table back out,
 * optionally subset. The constructor reads the encoding records once to learn which pairs exist,
 * then builds one reader per accepted subtable and stores the preferred ones in fields that Map,
 * TryMapSet and AddUnicodeChars query in a fixed priority order. Each nested subtable class parses
 * its own layout and has two Serialize overloads: one keeps only mappings to a set of glyph IDs,
 * the other only mappings for a set of code points, and a null set copies the subtable unchanged.
 * The table-level Serialize reserves room for the header, lets every serializable subtable write
 * itself, then goes back to fill in the sorted encoding records.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// A platform/encoding pair is held throughout as one uint, platform ID in the high 16 bits and
  /// encoding ID in the low 16, so 0x30001 is platform 3 encoding 1 and a bare 3 is platform 0
  /// encoding 3.
  /// </summary>
  internal class CharacterMappingTable : IFontTable
  {
    /// <summary>
    /// Platform IDs as they appear in the high half of a packed platform/encoding value; the class
    /// itself compares packed numbers rather than these names.
    /// </summary>
    public enum PlatformID
    {
      Unicode = 0,
      Macintosh = 1,
      ISO = 2,
      Windows = 3,
      Custom = 4
    }

    /// <summary>
    /// Every subtable the constructor accepted, in the order of the font's encoding records;
    /// several of one format can be listed here, while each field below holds only the last one
    /// accepted.
    /// </summary>
    private readonly CmapSubtable[] _subtables;
    private readonly CmapFormat12 _cf12;
    private readonly CmapFormat13 _cf13;
    private readonly CmapFormat14 _cf14;
    /// <summary>
    /// Format 4 table for BMP lookups: the (3,1) subtable, or a (0,1), (0,2) or (0,3) one when the
    /// font has no (3,1) record.
    /// </summary>
    private readonly CmapFormat4 _cfpe31;
    /// <summary>
    /// Format 4 table under (3,0); consulted only when _symbolFont is set.
    /// </summary>
    private readonly CmapFormat4 _cfpe30;
    /// <summary>
    /// Format 0 table under (1,0), accepted only for symbol fonts or a cmap with a single record.
    /// </summary>
    private readonly CmapFormat0 _cfpe10;
    /// <summary>
    /// Format 6 table under (1,0), (3,0) or (0,1) to (0,3); a later match replaces an earlier one.
    /// </summary>
    private readonly CmapFormat6 _cf6;
    /// <summary>
    /// Set when any record is (3,0); it gates the symbol fallbacks in Map, TryMapSet and
    /// AddUnicodeChars.
    /// </summary>
    private readonly bool _symbolFont;
    /// <summary>
    /// Largest end code of the last group of the format 12 and 13 tables and the last selector code
    /// of format 14; stays -1 when none of these is kept or all are empty.
    /// </summary>
    private readonly int _lastCharIndex = -1;

    /// <summary>
    /// p points at the start of the cmap table: a 2-byte version, the record count at offset 2,
    /// then 8-byte encoding records from offset 4, each a packed platform/encoding value followed
    /// by a 4-byte offset from the table start.
    /// </summary>
    internal unsafe CharacterMappingTable(byte* p)
    {
      int numTables = BE.ReadUSHORT_Int(p + 2);
      var subtables = new List<CmapSubtable>(numTables);
      var encodings = new uint[numTables];
      byte* tableStart = p;
      p += 4;

      // The first pass only records which pairs exist, because the choice for one subtable depends
      // on records that may come after it, such as whether a (3,1) record exists anywhere.
      bool hasWin31 = false, hasWin310 = false;

      // collect platform/encoding pairs first
      for (int i = 0; i < numTables; i++)
      {
        uint enc = BE.ReadULONG(p);
        _symbolFont |= enc == 0x30000;
        hasWin31 |= enc == 0x30001;
        hasWin310 |= enc == 0x3000A;
        encodings[i] = enc;
        p += 8;
      }

      // Rewind to the offset field of the first record (4 header bytes plus the 4-byte pair) for
      // the second pass.
      p = tableStart + 8;

      // Cleared when the chosen BMP or full-range table already comes from a platform 0 record, so
      // no extra platform 0 alias is written for it on output.
      bool addUnicodeBmpAlias = true, addUnicodeFullAlias = true;

      for (int i = 0; i < numTables; i++)
      {
        uint pe = encodings[i];
        int offset = (int)BE.ReadULONG(p);
        // Offsets are relative to the cmap start, not to the record, so sp is built from
        // tableStart.
        byte* sp = tableStart + offset;
        int format = BE.ReadUSHORT_Int(sp);
        // Stays null for skipped subtables, so only accepted ones reach _subtables.
        CmapSubtable subtable = null;

        switch (format)
        {
          case 0:
            // Example: a cmap whose only record is (1,0) format 0 keeps that table even without a
            // (3,0) record; with several records the (1,0) table is kept only for symbol fonts.
            if ((_symbolFont || numTables == 1) && pe == 0x10000)
            {
              _cfpe10 = new CmapFormat0(sp, pe);
              subtable = _cfpe10;
            }
            break;

          case 4:
            // && binds tighter than ||: a (3,1) table is always taken, while (0,1), (0,2) or (0,3)
            // is taken only when the first pass found no (3,1) record.
            if (pe == 0x30001 || !hasWin31 && (pe == 3 || pe == 1 || pe == 2))
            {
              _cfpe31 = new CmapFormat4(sp, pe);
              subtable = _cfpe31;
              // When the table came from a platform 0 record, no extra (0,3) record is added for
              // it at write time.
              if (pe != 0x30001) addUnicodeBmpAlias = false;
            }
            else if (pe == 0x30000)
            {
              _cfpe30 = new CmapFormat4(sp, pe);
              subtable = _cfpe30;
            }
            break;

          case 6:
            if (pe == 0x10000 || pe == 0x30000)
            {
              _cf6 = new CmapFormat6(sp, pe);
              subtable = _cf6;
            }
            else if (pe == 3 || pe == 1 || pe == 2)
            {
              // A platform 0 format 6 table also turns off the (0,3) alias of the format 4 table,
              // even though they are different subtables.
              addUnicodeBmpAlias = false;
              _cf6 = new CmapFormat6(sp, pe);
              subtable = _cf6;
            }
            break;

          case 12:
            // (3,10) is always taken; (0,4) only when no (3,10) record exists. The last group's
            // end code feeds _lastCharIndex.
            if (pe == 0x3000A || !hasWin310 && pe == 4)
            {
              _cf12 = new CmapFormat12(sp, pe);
              CmapFormat12.MapGroup[] groups = _cf12.MapGroups;
              int last = groups.Length - 1;
              if (last >= 0) _lastCharIndex = Math.Max(_lastCharIndex, groups[last].EndCharCode);
              subtable = _cf12;
              if (pe != 0x3000A) addUnicodeFullAlias = false;
            }
            break;

          case 13:
            {
              // Format 13 is accepted under any platform/encoding pair.
              _cf13 = new CmapFormat13(sp, pe);
              CmapFormat13.MapGroup[] groups = _cf13.MapGroups;
              int last = groups.Length - 1;
              if (last >= 0) _lastCharIndex = Math.Max(_lastCharIndex, groups[last].EndCharCode);
              subtable = _cf13;
            }
            break;

          case 14:
            // Only a (0,5) record is accepted for format 14, and its last selector code also
            // raises _lastCharIndex.
            if (pe == 5)
            {
              _cf14 = new CmapFormat14(sp, pe);
              CmapFormat14.VariationSelector[] selectors = _cf14.VariationSelectors;
              int last = selectors.Length - 1;
              if (last >= 0) _lastCharIndex = Math.Max(_lastCharIndex, selectors[last].VarSelectorCode);
              subtable = _cf14;
            }
            break;

          // Formats 2, 8 and 10 are recognized but skipped without a report.
          case 2:
          case 8:
          case 10:
            break;

          default:
            // Any other format is passed to Err.UnrecognizedCmapSubtable; if that call returns,
            // the record is skipped.
            Err.UnrecognizedCmapSubtable(format);
            break;
        }

        if (subtable != null) subtables.Add(subtable);

        // Move to the next record's offset field, 8 bytes on.
        p += 8;
      }

      _subtables = subtables.ToArray();

      // Aliases are set only after all records are seen: 3 is (0,3) and 4 is (0,4), and Serialize
      // writes each alias as an extra encoding record pointing at the same subtable data.
      if (_cfpe31 != null && addUnicodeBmpAlias) _cfpe31.AdditionalPE = 3;
      if (_cf12 != null && addUnicodeFullAlias) _cf12.AdditionalPE = 4;
    }

    /// <summary>
    /// Writes a cmap at fw.NextPosition whose subtables keep only mappings to glyph IDs in glyphIDs
    /// (null keeps everything), adds its TableRec to tables, and leaves the writer at the end of
    /// the stream padded to four bytes. Subtables whose Serializable is false, such as format 14,
    /// are left out.
    /// </summary>
    internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
    {
      // Each serializable subtable gets one record, plus one for its alias, so the header size is
      // known before any subtable is written.
      int recordCount = 0;

      foreach (CmapSubtable st in _subtables)
      {
        if (st.Serializable)
        {
          recordCount++;
          if (st.AdditionalPE != 0) recordCount++;
        }
      }

      // two values (platform/encoding, offset) per encoding record
      int valueCount = recordCount << 1;
      // Holds (packed platform/encoding, offset) pairs flattened: record k lives at indices 2k and
      // 2k+1.
      var records = new uint[valueCount];
      int tableStart = fw.NextPosition;
      var rec = new TableRec() { Tag = TableTag.cmap, Offset = tableStart };

      // Reserve the header: 4 bytes for version and count plus 8 bytes per record. Example: 3
      // records give valueCount 6, and the first subtable starts 28 bytes after tableStart.
      fw.NextPosition = tableStart + valueCount * 4 + 4;

      int ri = 0;

      foreach (CmapSubtable st in _subtables)
      {
        if (!st.Serializable) continue;

        records[ri] = st.PlatformEncoding;
        // Offsets are relative to the cmap start, matching what the constructor reads.
        records[ri + 1] = (uint)(fw.NextPosition - tableStart);
        ri += 2;

        if (st.AdditionalPE != 0)
        {
          records[ri] = st.AdditionalPE;
          // The alias copies the offset just stored, so both records share one subtable.
          records[ri + 1] = records[ri - 1];
          ri += 2;
        }

        // The subtable writes from fw.NextPosition and leaves the writer at its end.
        st.Serialize(fw, glyphIDs);

        // Pads between subtables only; after the last one ri equals valueCount, so the length
        // taken next excludes trailing padding, which is added at the very end.
        if (ri != valueCount) fw.PadToFourBytePosition();
      }

      // Measured before the header is filled in; the header space was already reserved, so the
      // length is already final.
      rec.Length = fw.NextPosition - tableStart;

      // sort encoding records by platform/encoding
      for (int gap = (valueCount >> 1) & 0xFFFE; gap != 0; gap = (gap >> 1) & 0xFFFE)
      {
        // Shell sort over records: gap counts values and is kept even, so it always steps by whole
        // records and moves each offset with its pair. It starts at the record count rounded down
        // to even and halves down to 2, which is one record and so a final insertion sort; with
        // fewer than two records it starts at 0 and nothing runs. Example: 5 records give
        // valueCount 10 and gaps 4, then 2.
        for (int k = gap; k < valueCount; k += 2)
        {
          uint pe = records[k];
          uint offset = records[k + 1];
          int n = k;

          // Comparing packed values orders by platform ID first, then by encoding ID.
          while (n >= gap && pe < records[n - gap])
          {
            records[n] = records[n - gap];
            records[n + 1] = records[n - gap + 1];
            n -= gap;
          }

          records[n] = pe;
          records[n + 1] = offset;
        }
      }

      // table header
      fw.NextPosition = tableStart;
      // The writer was moved back to tableStart, so the header fills the space reserved before the
      // subtables.
      fw.WriteUSHORT(0); // version
      // valueCount >> 1 is the number of encoding records, not of values.
      fw.WriteInt_USHORT(valueCount >> 1);

      // Records go out in sorted order, filling exactly the reserved space.
      foreach (uint value in records) fw.WriteULONG(value);

      tables.Add(rec);

      // Return to the end of all written data so later tables follow the cmap.
      fw.NextPosition = fw.StreamLength;
      fw.PadToFourBytePosition();
    }

    /// <summary>
    /// Same steps as the glyph-ID overload, but each subtable keeps only mappings for codes in
    /// utf32Chars; null keeps everything.
    /// </summary>
    internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<int> utf32Chars)
    {
      int recordCount = 0;

      foreach (CmapSubtable st in _subtables)
      {
        if (st.Serializable)
        {
          recordCount++;
          if (st.AdditionalPE != 0) recordCount++;
        }
      }

      // two values (platform/encoding, offset) per encoding record
      int valueCount = recordCount << 1;
      var records = new uint[valueCount];
      int tableStart = fw.NextPosition;
      var rec = new TableRec() { Tag = TableTag.cmap, Offset = tableStart };

      fw.NextPosition = tableStart + valueCount * 4 + 4;

      int ri = 0;

      foreach (CmapSubtable st in _subtables)
      {
        if (!st.Serializable) continue;

        records[ri] = st.PlatformEncoding;
        records[ri + 1] = (uint)(fw.NextPosition - tableStart);
        ri += 2;

        if (st.AdditionalPE != 0)
        {
          records[ri] = st.AdditionalPE;
          records[ri + 1] = records[ri - 1];
          ri += 2;
        }

        // Each subtable tests its own character codes against utf32Chars; format 0 and 6 compare
        // their raw codes.
        st.Serialize(fw, utf32Chars);

        if (ri != valueCount) fw.PadToFourBytePosition();
      }

      rec.Length = fw.NextPosition - tableStart;

      // sort encoding records by platform/encoding
      for (int gap = (valueCount >> 1) & 0xFFFE; gap != 0; gap = (gap >> 1) & 0xFFFE)
      {
        for (int k = gap; k < valueCount; k += 2)
        {
          uint pe = records[k];
          uint offset = records[k + 1];
          int n = k;

          while (n >= gap && pe < records[n - gap])
          {
            records[n] = records[n - gap];
            records[n + 1] = records[n - gap + 1];
            n -= gap;
          }

          records[n] = pe;
          records[n + 1] = offset;
        }
      }

      // table header
      fw.NextPosition = tableStart;
      fw.WriteUSHORT(0); // version
      fw.WriteInt_USHORT(valueCount >> 1);

      foreach (uint value in records) fw.WriteULONG(value);

      tables.Add(rec);

      fw.NextPosition = fw.StreamLength;
      fw.PadToFourBytePosition();
    }

    /// <summary>
    /// Used to resolve variation sequences; null when no (0,5) format 14 subtable was kept.
    /// </summary>
    public CmapFormat14 Format14 => _cf14;

    public CmapSubtable[] Subtables => _subtables;

    public bool SymbolFont => _symbolFont;

    /// <summary>
    /// -1 when no format 12, 13 or 14 table was kept.
    /// </summary>
    internal int LastCharIndex => _lastCharIndex;

    /// <summary>
    /// Linear search over kept subtables only, returning the first whose platform and encoding IDs
    /// both match, or null; subtables the constructor skipped are never found.
    /// </summary>
    internal CmapSubtable FindSubtable(int platformID, int encodingID)
    {
      foreach (CmapSubtable st in _subtables)
      {
        if (st.PlatformID == platformID && st.EncodingID == encodingID) return st;
      }

      return null;
    }

    /// <summary>
    /// Tries tables in priority order and returns the first nonzero glyph ID; 0 means no table maps
    /// the code. Order: format 12, the BMP format 4, format 6, then for symbol fonts the (3,0)
    /// format 4 and the (1,0) format 0, and format 13 last.
    /// </summary>
    internal ushort Map(int unicodeChar)
    {
      if (_cf12 != null)
      {
        ushort gid = _cf12.Map(unicodeChar);
        if (gid != 0) return gid;
      }

      if (_cfpe31 != null)
      {
        ushort gid = _cfpe31.Map(unicodeChar);
        if (gid != 0) return gid;
      }

      if (_cf6 != null)
      {
        ushort gid = _cf6.Map(unicodeChar);
        if (gid != 0) return gid;
      }

      if (_symbolFont)
      {
        if (_cfpe30 != null)
        {
          ushort gid = _cfpe30.Map(unicodeChar);
          if (gid != 0) return gid;
        }

        if (_cfpe10 != null)
        {
          ushort gid = _cfpe10.Map(unicodeChar);
          if (gid != 0) return gid;

          // symbol fonts map single-byte codes into the 0xF000 area
          if (unicodeChar < 256 && _cfpe30 != null)
          {
            // Example: 0x41 is retried as 0xF041 in the (3,0) table; this retry only runs when a
            // (1,0) format 0 table exists.
            gid = _cfpe30.Map(unicodeChar | 0xF000);
            if (gid != 0) return gid;
          }
        }
      }

      // Format 13 is consulted last, so any table above that maps the code wins over it.
      if (_cf13 != null)
      {
        ushort gid = _cf13.Map(unicodeChar);
        if (gid != 0) return gid;
      }

      return 0;
    }

    /// <summary>
    /// Adds to mappedChars each code of unicodeChars that a kept table maps to a nonzero glyph,
    /// using the same tables and symbol conditions as Map; unicodeChars is left unchanged.
    /// </summary>
    internal void TryMapSet(HashSet<int> unicodeChars, HashSet<int> mappedChars)
    {
      _cf12?.TryMapSet(unicodeChars, mappedChars);
      _cfpe31?.TryMapSet(unicodeChars, mappedChars);
      _cf6?.TryMapSet(unicodeChars, mappedChars);

      if (_symbolFont)
      {
        _cfpe30?.TryMapSet(unicodeChars, mappedChars);

        if (_cfpe10 != null)
        {
          _cfpe10.TryMapSet(unicodeChars, mappedChars);
          // Mirrors the 0xF000 retry in Map: codes below 256 count as mapped if code | 0xF000 maps
          // in the (3,0) table.
          _cfpe30?.TryMapSymbolSet(unicodeChars, mappedChars);
        }
      }

      _cf13?.TryMapSet(unicodeChars, mappedChars);
    }

    /// <summary>
    /// Adds to chars the codes the kept tables cover: format 12 and 13 contribute whole group
    /// ranges without checking glyph IDs, while format 4, 6 and the symbol tables are probed code
    /// by code with Map.
    /// </summary>
    internal void AddUnicodeChars(HashSet<int> chars)
    {
      if (_cf13 != null)
      {
        foreach (CmapFormat13.MapGroup mg in _cf13.MapGroups)
        {
          // Every code of each group range is added, whatever glyph the group holds.
          for (int c = mg.StartCharCode; c <= mg.EndCharCode; c++) chars.Add(c);
        }
      }

      if (_cf12 != null)
      {
        foreach (CmapFormat12.MapGroup mg in _cf12.MapGroups)
        {
          for (int c = mg.StartCharCode; c <= mg.EndCharCode; c++) chars.Add(c);
        }
      }
      else if (_cfpe31 != null)
      {
        // Format 4 is scanned only when there is no format 12 table, probing all 65536 BMP codes.
        CmapFormat4 cf4 = _cfpe31;

        for (int c = 0; c < 0x10000; c++)
        {
          if (cf4.Map(c) != 0) chars.Add(c);
        }
      }

      if (_cf6 != null)
      {
        CmapFormat6 cf6 = _cf6;

        // Probed over the whole 16-bit range; Map returns 0 outside firstCode to firstCode +
        // entryCount - 1.
        for (int c = 0; c < 0x10000; c++)
        {
          if (cf6.Map(c) != 0) chars.Add(c);
        }
      }

      if (_symbolFont)
      {
        CmapFormat4 cf30 = _cfpe30;

        if (cf30 != null)
        {
          for (int c = 0; c < 0x10000; c++)
          {
            if (cf30.Map(c) != 0) chars.Add(c);
          }
        }

        if (_cfpe10 != null)
        {
          CmapFormat0 cf0 = _cfpe10;

          for (int c = 0; c < 256; c++)
          {
            // A code below 256 is added if the format 0 table maps it or, when a (3,0) table
            // exists, its 0xF000 alias maps there.
            if (cf0.Map(c) != 0 || cf30 != null && cf30.Map(c | 0xF000) != 0) chars.Add(c);
          }
        }
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapSubtable // base class
    {
      /// <summary>
      /// Packed platform/encoding value of the record this subtable was read under.
      /// </summary>
      private readonly uint _pe;

      internal CmapSubtable(uint pe) => _pe = pe;

      /// <summary>
      /// -1 marks the base class; each parsed format overrides it.
      /// </summary>
      public virtual int Format => -1;

      /// <summary>
      /// Only subtables overriding this with true are written by CharacterMappingTable.Serialize;
      /// format 14 does not override it.
      /// </summary>
      public virtual bool Serializable => false;

      // write the subtable to the font file, keeping only the requested mappings
      public virtual void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      { }

      /// <summary>
      /// Base versions write nothing, matching Serializable being false.
      /// </summary>
      public virtual void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      { }

      // return glyph index for UNICODE (UCS-4) char code.
      public virtual ushort Map(int c) => 0;

      /// <summary>
      /// Generic check: probes each requested code with Map and adds those mapping to a nonzero
      /// glyph; format 0 overrides it with a fixed 256-entry walk.
      /// </summary>
      internal virtual void TryMapSet(HashSet<int> charCodes, HashSet<int> mappedChars)
      {
        foreach (int char_ in charCodes)
        {
          if (Map(char_) != 0) mappedChars.Add(char_);
        }
      }

      /// <summary>
      /// Adds codes below 256 whose 0xF000-based code maps in this table; used on the (3,0) table
      /// of symbol fonts.
      /// </summary>
      internal void TryMapSymbolSet(
        HashSet<int> charCodes, HashSet<int> mappedChars)
      {
        foreach (int char_ in charCodes)
        {
          if (char_ < 256 && Map(char_ | 0xF000) != 0) mappedChars.Add(char_);
        }
      }

      internal uint PlatformEncoding => _pe;

      /// <summary>
      /// Nonzero only on the BMP format 4 or format 12 table when the constructor chose to alias
      /// it; holds the extra packed pair to write.
      /// </summary>
      internal uint AdditionalPE { get => _additionalPE; set => _additionalPE = value; }

      /// <summary>
      /// Example: 0x30001 gives platform 3, and EncodingID gives 1.
      /// </summary>
      public int PlatformID => (int)(_pe >> 16);

      public int EncodingID => (int)_pe & 0xFFFF;

      /// <summary>
      /// Language value as read from the subtable; every Serialize writes it back unchanged.
      /// </summary>
      public int Language => _lang; 

      internal void SetLanguage(int lang) => _lang = lang;

      private uint _additionalPE;
      private int _lang;
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat0 : CmapSubtable
    {
      /// <summary>
      /// Exactly 256 byte-sized glyph IDs indexed by the 8-bit code.
      /// </summary>
      private readonly byte[] _glyphIdArray;

      /// <summary>
      /// Layout: format and length at offsets 0 and 2, language at 4, then the 256-byte array at 6.
      /// </summary>
      internal unsafe CmapFormat0(byte* p, uint pe) : base(pe)
      {
        SetLanguage(BE.ReadUSHORT_Int(p + 4));

        // size 4, language 2 bytes. continue to glyph index array.
        _glyphIdArray = U.ReadBytes(p + 6, 256);
      }

      public override bool Serializable => true;

      /// <summary>
      /// With a glyph set, each code keeps its byte only if that glyph ID is in the set, and other
      /// codes become 0; glyph IDs are not renumbered.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(0); // format

        int sizePos = fw.NextPosition;
        // The length is unknown until the body is written, so two bytes are skipped and filled
        // afterwards.
        fw.NextPosition += 2; // length (delayed)

        fw.WriteInt_USHORT(Language);

        if (glyphIDs == null)
        {
          fw.WriteDATA(_glyphIdArray);
        }
        else
        {
          byte[] src = _glyphIdArray;
          var dst = new byte[256];

          for (int charCode = 0; charCode < 256; charCode++)
          {
            byte gid = src[charCode];
            if (gid != 0 && glyphIDs.Contains(gid)) dst[charCode] = gid;
          }

          fw.WriteDATA(dst);
        }

        // The body is always 256 bytes after a 6-byte header, so the length written is 262.
        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - p0);
        
        fw.NextPosition = p1;
      }

      /// <summary>
      /// Filters by code instead: a code keeps its glyph only if the code itself is in utf32Chars.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(0); // format

        int sizePos = fw.NextPosition;
        fw.NextPosition += 2; // length (delayed)

        fw.WriteInt_USHORT(Language);

        if (utf32Chars == null)
        {
          fw.WriteDATA(_glyphIdArray);
        }
        else
        {
          byte[] src = _glyphIdArray;
          var dst = new byte[256];

          for (int charCode = 0; charCode < 256; charCode++)
          {
            byte gid = src[charCode];
            if (gid != 0 && utf32Chars.Contains(charCode)) dst[charCode] = gid;
          }

          fw.WriteDATA(dst);
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - p0);

        fw.NextPosition = p1;
      }

      public override int Format => 0;

      /// <summary>
      /// The unsigned compare rejects negative codes and codes of 256 and up in one test, returning
      /// 0.
      /// </summary>
      public override ushort Map(int c) => (uint)c < 256 ? _glyphIdArray[c] : (ushort)0;

      /// <summary>
      /// Walks the 256 entries instead of the request set, so the cost is fixed however many codes
      /// are asked for.
      /// </summary>
      internal override void TryMapSet(HashSet<int> charCodes, HashSet<int> mappedChars)
      {
        for (int i = 0; i < 256; i++)
        {
          if (_glyphIdArray[i] != 0 && charCodes.Contains(i)) mappedChars.Add(i);
        }
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat4 : CmapSubtable
    {
      /// <summary>
      /// The four segment arrays are parallel: segment i covers codes _startCodes[i] to
      /// _endCodes[i].
      /// </summary>
      private readonly ushort[] _endCodes;
      private readonly ushort[] _startCodes;
      private readonly short[] _idDelta;
      /// <summary>
      /// Not the font's raw byte offsets: each entry is -1, meaning glyph is code plus delta, or
      /// the _glyphIdArray index of the segment's start code.
      /// </summary>
      private readonly short[] _idRangeOffset;
      /// <summary>
      /// Null when no segment uses the glyph array.
      /// </summary>
      private readonly ushort[] _glyphIdArray;

      /// <summary>
      /// Converts the font's self-relative idRangeOffset into a direct array index: index = offset
      /// / 2 minus the number of segments from this one to the end. Example: with 3 segments,
      /// segment 0 with offset 6 gives 3 - 3 = 0, the first glyph array entry; an offset of 0 gives
      /// a negative value and is stored as -1.
      /// </summary>
      internal unsafe CmapFormat4(byte* p, uint pe) : base(pe)
      {
        int length = BE.ReadUSHORT_Int(p + 2);

        SetLanguage(BE.ReadUSHORT_Int(p + 4));

        // The font stores the segment count times two.
        int cSegX2 = BE.ReadUSHORT_Int(p + 6);
        int cSeg = cSegX2 >> 1;

        _endCodes = new ushort[cSeg];
        _startCodes = new ushort[cSeg];
        _idDelta = new short[cSeg];
        _idRangeOffset = new short[cSeg];

        // Skip format, length, language, segCountX2, searchRange, entrySelector and rangeShift,
        // seven 2-byte fields.
        p += 14;

        int i, glyphIdArrayLength, printablePos, gic, uc;

        for (i = 0; i < cSeg; i++)
        {
          _endCodes[i] = BE.ReadUSHORT(p, i << 1);
        }

        // Skip the end codes and the 2-byte reserved pad that precedes the start codes.
        p += cSegX2 + 2;

        for (i = 0; i < cSeg; i++)
        {
          _startCodes[i] = BE.ReadUSHORT(p, i << 1);
        }

        p += cSegX2;

        for (i = 0; i < cSeg; i++)
        {
          _idDelta[i] = BE.ReadSHORT(p, i << 1);
        }

        // p now points at the idRangeOffset array.
        p += cSegX2;

        // Tracks the highest glyph array index any segment can reach; stays -1 when every segment
        // uses delta mapping.
        glyphIdArrayLength = -1;
        printablePos = cSeg;
        cSeg--;

        for (int I = 0; I < cSeg; I++)
        {
          uc = BE.ReadUSHORT_Int(p, I << 1);
          int irov = (uc >> 1) - printablePos;

          if (irov >= 0)
          {
            // A segment reading the array needs its start index plus its span, end minus start.
            glyphIdArrayLength = System.Math.Max(
              glyphIdArrayLength, irov + _endCodes[I] - _startCodes[I]);
          }
          else
          {
            irov = -1;
          }

          _idRangeOffset[I] = (short)irov;
          printablePos--;
        }

        // The last segment's offset is checked before being used as an index.
        uc = BE.ReadUSHORT_Int(p, cSeg << 1);

        // An offset at or past the bytes the length leaves after the 14-byte header and four
        // segment arrays is not used; the segment falls back to delta mapping with delta 1, under
        // which code 0xFFFF maps to (0xFFFF + 1) & 0xFFFF = 0.
        if (uc >= length - cSegX2 * 4 - 14)
        {
          _idRangeOffset[cSeg] = -1;
          _idDelta[cSeg] = 1;
        }
        else
        {
          int irov = (uc >> 1) - printablePos;

          if (irov >= 0)
          {
            glyphIdArrayLength = System.Math.Max(
              glyphIdArrayLength, irov + _endCodes[cSeg] - _startCodes[cSeg]);
          }
          else
          {
            irov = -1;
          }

          _idRangeOffset[cSeg] = (short)irov;
        }

        if (glyphIdArrayLength >= 0)
        {
          // Move past idRangeOffset to the glyph array.
          p += cSegX2;
          // The highest index becomes a count: highest index 9 means 10 entries.
          glyphIdArrayLength++;
          var glyphIdArray = new ushort[glyphIdArrayLength];

          for (gic = 0; gic < glyphIdArrayLength; gic++)
          {
            glyphIdArray[gic] = BE.ReadUSHORT(p, gic << 1);
          }

          _glyphIdArray = glyphIdArray;
        }
      }

      public override bool Serializable => true;

      /// <summary>
      /// With glyphIDs null the parsed arrays are written back with offsets converted to the font's
      /// form; otherwise each segment is cut into runs of codes whose glyph is in glyphIDs,
      /// segments with no such code are removed, and the glyph array is compacted to the entries
      /// still read.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      {
        int startOfTable = fw.NextPosition;

        // Table header - Format
        fw.WriteUSHORT(4);

        // length. delayed
        int sizePos = fw.NextPosition;
        fw.NextPosition += 2;

        fw.WriteInt_USHORT(Language);

        int segCount = _endCodes.Length;

        if (glyphIDs == null)
        {
          int segX2 = segCount << 1;
          // The binary-search header fields follow the segment count: searchRange is maxBin,
          // entrySelector is bit, and rangeShift is segX2 minus maxBin.
          int bit = U.Log2(segCount);
          int maxBin = 1 << (bit + 1);
          int rangeShift = segX2 - maxBin;

          fw.WriteInt_USHORT(segX2);
          fw.WriteInt_USHORT(maxBin);
          fw.WriteInt_USHORT(bit);
          fw.WriteInt_USHORT(rangeShift);

          fw.WriteDATA(_endCodes);
          fw.WriteInt_USHORT(0); // 'reservedPad'
          fw.WriteDATA(_startCodes);
          fw.WriteDATA(_idDelta);

          // Reverses the constructor's conversion: bytes = 2 × (index + segments from here to the
          // end). Example: with 3 segments, index 0 in segment 0 gives (0 + 3) × 2 = 6; -1 is
          // written as 0, which means delta mapping.
          for (int i = segCount; i > 0; --i)
          {
            int rangeOffset = _idRangeOffset[segCount - i];

            fw.WriteInt_USHORT(rangeOffset < 0 ? 0 : ((rangeOffset + i) << 1));
          }

          if (_glyphIdArray != null)
          {
            fw.WriteDATA(_glyphIdArray);
          }
        }
        else
        {
          // Lists are used because segments are split and removed in place.
          var startCodes = new List<ushort>(this._startCodes);
          var endCodes = new List<ushort>(this._endCodes);
          var idDelta = new List<short>(this._idDelta);
          var idRangeOffset = new List<short>(this._idRangeOffset);
          ushort[] glyphIdArray = null;
          // Marks glyph array entries that a kept code still reads, for compaction afterwards.
          BitArray usedInIdRangeOffset = null;
          int glyphIdArrayLen = 0;

          if (this._glyphIdArray != null)
          {
            glyphIdArrayLen = this._glyphIdArray.Length;
            usedInIdRangeOffset = new BitArray(glyphIdArrayLen, false);
          }

          // Segments are walked from last to first and codes from high to low, so a split inserts
          // the lower piece at index i ahead of the piece already stored there, and indices below
          // i never shift.
          for (int i = segCount - 1; i >= 0; i--)
          {
            int startCode = startCodes[i];
            ushort endCode = endCodes[i];
            short delta = idDelta[i];
            int rangeOffset = idRangeOffset[i];
            int groupEnd = -1;
            bool found1 = false;

            // Stores a run firstCode to groupEnd: the first run found in a segment overwrites the
            // segment, later lower runs are inserted before it. An array-based offset moves on by
            // firstCode minus startCode so the run's first code still reads its own entry; idDelta
            // is copied unchanged.
            void updateSegments(int firstCode)
            {
              if (found1 == false)
              {
                startCodes[i] = (ushort)firstCode;
                endCodes[i] = (ushort)groupEnd;
                
                if (rangeOffset >= 0)
                  idRangeOffset[i] = (short)(rangeOffset + firstCode - startCode);

                found1 = true;
              }
              else
              {
                startCodes.Insert(i, (ushort)firstCode);
                endCodes.Insert(i, (ushort)groupEnd);
                idDelta.Insert(i, delta);
                
                if (rangeOffset < 0)
                  idRangeOffset.Insert(i, -1);
                else
                  idRangeOffset.Insert(i, (short)(rangeOffset + firstCode - startCode));

                segCount++;
              }
            }

            // Example: segment 0x41 to 0x45 with only 0x43's glyph dropped: 0x45 and 0x44 open a
            // run, at 0x43 it closes as 0x44 to 0x45 and overwrites the segment, then 0x42 and
            // 0x41 form a run closed after the loop as 0x41 to 0x42 and inserted before it.
            for (int charCode = endCode; charCode >= startCode; charCode--)
            {
              int glyphID;

              if (rangeOffset < 0)
              {
                // Same formula as Map: the delta wraps modulo 65536.
                glyphID = (charCode + delta) & 0x0000FFFF;
              }
              else
              {
                glyphID = _glyphIdArray[charCode + rangeOffset - startCode];
                // A zero array entry stays 0 and is not shifted by delta, as in Map.
                if (glyphID != 0) glyphID = (glyphID + delta) & 0x0000FFFF;
              }

              if (glyphIDs.Contains((ushort)glyphID))
              {
                if (rangeOffset >= 0)
                  usedInIdRangeOffset.Set((int)(rangeOffset + charCode - startCode), true);

                // groupEnd holds the highest code of the current run, since codes are visited
                // downwards.
                if (groupEnd < 0) groupEnd = charCode;
              }
              else
              { 
                // renderable group is ended.
                if (groupEnd >= 0)
                {
                  updateSegments(charCode + 1);
                  groupEnd = -1;
                }
              }
            }

            // if renderable group end remains (it's fairly common), update segment data.
            if (groupEnd >= 0) updateSegments(startCode);

            // empty segment. remove it.
            if (found1 == false)
            {
              // A segment with no kept code is dropped, including a segment whose codes map to
              // glyph 0 when 0 is not in glyphIDs.
              startCodes.RemoveAt(i);
              endCodes.RemoveAt(i);
              idDelta.RemoveAt(i);
              idRangeOffset.RemoveAt(i);
              segCount--;
            }
          }

          // rebuild glyphIdArray
          if (glyphIdArrayLen > 0)
          {
            // For each old entry: -1 if unused, otherwise the count of unused entries before it
            // (glyphArrayEnd counts unused entries here), so its new index is i minus that value.
            // Example: used, unused, used gives 0, -1, 1, and the third entry moves to index 1.
            var glyphArrayIDs = new int[glyphIdArrayLen];
            int glyphArrayEnd = 0;

            for (int i = 0; i < glyphIdArrayLen; i++)
            {
              if (usedInIdRangeOffset[i])
              {
                glyphArrayIDs[i] = glyphArrayEnd; // shift to the new index
              }
              else
              {
                glyphArrayIDs[i] = -1;
                glyphArrayEnd++;
              }
            }

            // A new array is built only if at least one entry is still used; otherwise no glyph
            // array is written.
            if (glyphArrayEnd < glyphIdArrayLen)
            {
              glyphIdArray = new ushort[glyphIdArrayLen - glyphArrayEnd];

              for (int i = 0; i < glyphIdArrayLen; i++)
              {
                int idx = glyphArrayIDs[i];
                if (idx >= 0) glyphIdArray[i - idx] = _glyphIdArray[i]; // reorganize
              }

              for (int i = 0; i < segCount; i++)
              {
                int io = idRangeOffset[i];
                // Each array-based offset points at its segment's first code, which was kept and
                // so is marked used; subtracting that entry's shift gives the compacted index.
                if (io >= 0) idRangeOffset[i] = (short)(io - glyphArrayIDs[io]);
              }
            }
          }

          // address segments related to idRangeOffset. and write the segments.

          int segX2 = segCount << 1;
          int bit = U.Log2(segCount);
          int maxBin = 1 << (bit + 1);
          int rangeShift = segX2 - maxBin;

          fw.WriteInt_USHORT(segX2);
          fw.WriteInt_USHORT(maxBin);
          fw.WriteInt_USHORT(bit);
          fw.WriteInt_USHORT(rangeShift);

          // Segment data goes out after subsetting in the font's order, with the reserved pad
          // between end and start codes.
          fw.WriteDATA(endCodes.ToArray());
          fw.WriteInt_USHORT(0); // 'reservedPad'
          fw.WriteDATA(startCodes.ToArray());
          fw.WriteDATA(idDelta.ToArray());

          int maxd;

          for (int i = segCount; i > 0; --i)
          {
            maxd = idRangeOffset[segCount - i];

            // Same offset conversion as the unfiltered branch, using the updated segment count.
            fw.WriteInt_USHORT(maxd < 0 ? 0 : ((maxd + i) << 1));
          }

          if (glyphIdArray != null)
          {
            fw.WriteDATA(glyphIdArray);
          }
        }

        // length
        int p1 = fw.NextPosition;
        // Go back and fill the length, measured from the format field.
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - startOfTable);

        fw.NextPosition = p1;
      }

      /// <summary>
      /// Same steps as the glyph-ID overload, except a code is kept when it is itself in
      /// utf32Chars; its glyph is not looked up.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      {
        int startOfTable = fw.NextPosition;

        // Table header - Format
        fw.WriteUSHORT(4);

        // length. delayed
        int sizePos = fw.NextPosition;
        fw.NextPosition += 2;

        fw.WriteInt_USHORT(Language);

        int segCount = _endCodes.Length;

        if (utf32Chars == null)
        {
          int segX2 = segCount << 1;
          int bit = U.Log2(segCount);
          int maxBin = 1 << (bit + 1);
          int rangeShift = segX2 - maxBin;

          fw.WriteInt_USHORT(segX2);
          fw.WriteInt_USHORT(maxBin);
          fw.WriteInt_USHORT(bit);
          fw.WriteInt_USHORT(rangeShift);

          fw.WriteDATA(_endCodes);
          fw.WriteInt_USHORT(0); // 'reservedPad'
          fw.WriteDATA(_startCodes);
          fw.WriteDATA(_idDelta);

          for (int i = segCount; i > 0; --i)
          {
            int rangeOffset = _idRangeOffset[segCount - i];

            fw.WriteInt_USHORT(rangeOffset < 0 ? 0 : ((rangeOffset + i) << 1));
          }

          if (_glyphIdArray != null)
          {
            fw.WriteDATA(_glyphIdArray);
          }
        }
        else
        {
          var startCodes = new List<ushort>(this._startCodes);
          var endCodes = new List<ushort>(this._endCodes);
          var idDelta = new List<short>(this._idDelta);
          var idRangeOffset = new List<short>(this._idRangeOffset);
          ushort[] glyphIdArray = null;
          BitArray usedInIdRangeOffset = null;
          int glyphIdArrayLen = 0;

          if (this._glyphIdArray != null)
          {
            glyphIdArrayLen = this._glyphIdArray.Length;
            usedInIdRangeOffset = new BitArray(glyphIdArrayLen, false);
          }

          for (int i = segCount - 1; i >= 0; i--)
          {
            int startCode = startCodes[i];
            ushort endCode = endCodes[i];
            short delta = idDelta[i];
            int rangeOffset = idRangeOffset[i];
            int groupEnd = -1;
            bool found1 = false;

            void updateSegments(int firstCode)
            {
              if (found1 == false)
              {
                startCodes[i] = (ushort)firstCode;
                endCodes[i] = (ushort)groupEnd;

                if (rangeOffset >= 0)
                  idRangeOffset[i] = (short)(rangeOffset + firstCode - startCode);

                found1 = true;
              }
              else
              {
                startCodes.Insert(i, (ushort)firstCode);
                endCodes.Insert(i, (ushort)groupEnd);
                idDelta.Insert(i, delta);

                if (rangeOffset < 0)
                  idRangeOffset.Insert(i, -1);
                else
                  idRangeOffset.Insert(i, (short)(rangeOffset + firstCode - startCode));

                segCount++;
              }
            }

            for (int charCode = endCode; charCode >= startCode; charCode--)
            {
              // Kept codes mark their glyph array entry as used, exactly as in the glyph-based
              // overload.
              if (utf32Chars.Contains(charCode))
              {
                if (rangeOffset >= 0)
                  usedInIdRangeOffset.Set((int)(rangeOffset + charCode - startCode), true);

                if (groupEnd < 0) groupEnd = charCode;
              }
              else
              {
                // renderable group is ended.
                if (groupEnd >= 0)
                {
                  updateSegments(charCode + 1);
                  groupEnd = -1;
                }
              }
            }

            // if renderable group end remains (it's fairly common), update segment data.
            if (groupEnd >= 0) updateSegments(startCode);

            // empty segment. remove it.
            if (found1 == false)
            {
              startCodes.RemoveAt(i);
              endCodes.RemoveAt(i);
              idDelta.RemoveAt(i);
              idRangeOffset.RemoveAt(i);
              segCount--;
            }
          }

          // rebuild glyphIdArray
          if (glyphIdArrayLen > 0)
          {
            var glyphArrayIDs = new int[glyphIdArrayLen];
            int glyphArrayEnd = 0;

            for (int i = 0; i < glyphIdArrayLen; i++)
            {
              if (usedInIdRangeOffset[i])
              {
                glyphArrayIDs[i] = glyphArrayEnd; // shift to the new index
              }
              else
              {
                glyphArrayIDs[i] = -1;
                glyphArrayEnd++;
              }
            }

            if (glyphArrayEnd < glyphIdArrayLen)
            {
              glyphIdArray = new ushort[glyphIdArrayLen - glyphArrayEnd];

              for (int i = 0; i < glyphIdArrayLen; i++)
              {
                int idx = glyphArrayIDs[i];
                if (idx >= 0) glyphIdArray[i - idx] = _glyphIdArray[i]; // reorganize
              }

              for (int i = 0; i < segCount; i++)
              {
                int io = idRangeOffset[i];
                if (io >= 0) idRangeOffset[i] = (short)(io - glyphArrayIDs[io]);
              }
            }
          }

          // address segments related to idRangeOffset. and write the segments.

          int segX2 = segCount << 1;
          int bit = U.Log2(segCount);
          int maxBin = 1 << (bit + 1);
          int rangeShift = segX2 - maxBin;

          fw.WriteInt_USHORT(segX2);
          fw.WriteInt_USHORT(maxBin);
          fw.WriteInt_USHORT(bit);
          fw.WriteInt_USHORT(rangeShift);

          fw.WriteDATA(endCodes.ToArray());
          fw.WriteInt_USHORT(0); // 'reservedPad'
          fw.WriteDATA(startCodes.ToArray());
          fw.WriteDATA(idDelta.ToArray());

          int maxd;

          for (int i = segCount; i > 0; --i)
          {
            maxd = idRangeOffset[segCount - i];

            fw.WriteInt_USHORT(maxd < 0 ? 0 : ((maxd + i) << 1));
          }

          if (glyphIdArray != null)
          {
            fw.WriteDATA(glyphIdArray);
          }
        }

        // length
        int p1 = fw.NextPosition;
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - startOfTable);

        fw.NextPosition = p1;
      }

      public override int Format => 4;

      /// <summary>
      /// Binary search for the first segment whose end code is at least c, then a check of its
      /// start code. Example: segments 0x20 to 0x7E and 0xA0 to 0xFF with c 0x80: the search lands
      /// on the second segment, whose start 0xA0 is above 0x80, so the result is 0.
      /// </summary>
      public override ushort Map(int c)
      {
        // not processed because high-sur/low-sur can never exist in format 4.
        if ((uint)c > 0xFFFF) return 0;

        ushort[] endCodes = _endCodes;
        int g, top = endCodes.Length - 1, bottom = 0;

        // find index of head code
        while (bottom < top)
        {
          g = (bottom + top) >> 1;

          if (endCodes[g] < c)
            bottom = g + 1;
          else
            top = g;
        }

        if (_startCodes[top] <= c)
        {
          int irov = _idRangeOffset[top];

          if (irov < 0)
          {
            // Delta mapping wrapped to 16 bits: code 0x41 with delta -29 gives 0x24.
            return (ushort)(c + _idDelta[top] & 0xFFFF);
          }

          // c is reused to hold the array entry; a zero entry means no glyph and skips the delta.
          c = _glyphIdArray[c + irov - _startCodes[top]];
          if (c != 0) return (ushort)(c + _idDelta[top] & 0xFFFF);
        }
        
        return 0;
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat6 : CmapSubtable
    {
      private readonly ushort[] _glyphIdArray;
      /// <summary>
      /// Entry i of the glyph array maps code _firstCode + i.
      /// </summary>
      private readonly int _firstCode;
      private readonly int _entryCount;

      /// <summary>
      /// Layout: language at 4, firstCode at 6, entry count at 8, then that many 2-byte glyph IDs
      /// from offset 10.
      /// </summary>
      internal unsafe CmapFormat6(byte* p, uint pe) : base(pe)
      {
        SetLanguage(BE.ReadUSHORT_Int(p + 4));
        _firstCode = BE.ReadUSHORT_Int(p + 6);

        int entryCount = BE.ReadUSHORT_Int(p + 8);
        p += 10;

        var glyphIdArray = new ushort[entryCount];
        fixed (ushort* d = glyphIdArray) BE.ReadSHORTs(p, (byte*)d, entryCount); // read directly
        _glyphIdArray = glyphIdArray;
        _entryCount = entryCount;
      }

      public override bool Serializable => true;

      /// <summary>
      /// With a glyph set, leading and trailing entries whose glyph is not kept are trimmed and
      /// firstCode moves up by the count trimmed at the front; inner entries with a dropped glyph
      /// become 0.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(6); // format

        int sizePos = fw.NextPosition;
        fw.NextPosition += 2; // length (delayed)

        fw.WriteInt_USHORT(Language);

        if (glyphIDs == null)
        {
          fw.WriteInt_USHORT(_firstCode);
          fw.WriteInt_USHORT(_entryCount);
          fw.WriteDATA(_glyphIdArray);
        }
        else
        {
          ushort[] src = _glyphIdArray;
          int i, char0 = 0, char1 = _entryCount - 1;

          // Stops at char1 at the latest, so the second loop decides whether that entry stays; if
          // nothing is kept char1 ends one below char0 and entryCount is 0. Example: glyphs 0, 5,
          // 0, 7, 0 keeping 5 and 7 give char0 1, char1 3, three entries written from firstCode +
          // 1.
          for (; char0 < char1; char0++)
          {
            ushort gid = src[char0];
            if (gid != 0 && glyphIDs.Contains(gid)) break;
          }

          for (; char0 <= char1; char1--)
          {
            ushort gid = src[char1];
            if (gid != 0 && glyphIDs.Contains(gid)) break;
          }

          int entryCount = char1 - char0 + 1;

          var dst = new ushort[entryCount];

          for (i = 0; i < entryCount; i++)
          {
            ushort gid = src[char0 + i];
            if (gid != 0 && glyphIDs.Contains(gid)) dst[i] = gid;
          }

          fw.WriteInt_USHORT(_firstCode + char0);
          fw.WriteInt_USHORT(entryCount);
          fw.WriteDATA(dst);
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - p0);

        fw.NextPosition = p1;
      }

      /// <summary>
      /// Same trimming, but an entry is kept when its glyph is nonzero and its code, index plus
      /// firstCode, is in utf32Chars.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(6); // format

        int sizePos = fw.NextPosition;
        fw.NextPosition += 2; // length (delayed)

        fw.WriteInt_USHORT(Language);

        if (utf32Chars == null)
        {
          fw.WriteInt_USHORT(_firstCode);
          fw.WriteInt_USHORT(_entryCount);
          fw.WriteDATA(_glyphIdArray);
        }
        else
        {
          ushort[] src = _glyphIdArray;
          int i, char0 = 0, char1 = _entryCount - 1, firstCode = _firstCode;

          for (; char0 < char1; char0++)
          {
            if (src[char0] != 0 && utf32Chars.Contains(char0 + firstCode)) break;
          }

          for (; char0 <= char1; char1--)
          {
            if (src[char1] != 0 && utf32Chars.Contains(char1 + firstCode)) break;
          }

          int entryCount = char1 - char0 + 1;

          var dst = new ushort[entryCount];

          for (i = 0; i < entryCount; i++)
          {
            ushort gid = src[char0 + i];
            if (gid != 0 && utf32Chars.Contains(char0 + i + firstCode)) dst[i] = gid;
          }

          fw.WriteInt_USHORT(char0 + firstCode);
          fw.WriteInt_USHORT(entryCount);
          fw.WriteDATA(dst);
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteInt_USHORT(p1 - p0);

        fw.NextPosition = p1;
      }

      public override int Format => 6;

      /// <summary>
      /// The unsigned compare rejects codes below _firstCode, which turned negative, and codes at
      /// or past the end. Example: firstCode 0x20 and c 0x1F give -1, so 0 is returned.
      /// </summary>
      public override ushort Map(int c)
      {
        c -= _firstCode;
        return (uint)c < (uint)_entryCount ? _glyphIdArray[c] : (ushort)0;
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat12 : CmapSubtable
    {
      /// <summary>
      /// Groups, each mapping a code range onto consecutive glyph IDs starting at StartGlyphID.
      /// </summary>
      private readonly MapGroup[] _mapGroups;

      /// <summary>
      /// Layout: 2-byte format and reserved, 4-byte length at 4, language at 8, group count at 12,
      /// then 12-byte groups of start code, end code and start glyph ID from offset 16.
      /// </summary>
      internal unsafe CmapFormat12(byte* p, uint pe) : base(pe)
      {
        // format, reserved : 2 bytes each. length, language, numGroups : 4 bytes each.
        SetLanguage(BE.ReadLONG(p + 8));

        int numGroups = BE.ReadLONG(p + 12);
        p += 16;

        _mapGroups = new MapGroup[numGroups];

        for (int i = 0; i < numGroups; i++)
        {
          _mapGroups[i] = new MapGroup(
            BE.ReadLONG(p), BE.ReadLONG(p + 4), BE.ReadLONG(p + 8));

          p += 12; // each row is 3 sets of 4 bytes.
        }
      }

      public override bool Serializable => true;

      /// <summary>
      /// With a glyph set, each group is split into runs of codes whose glyph IDs are in the set,
      /// each run written as its own group with its start glyph moved along; groups with no kept
      /// glyph vanish.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(12); // format
        fw.WriteUSHORT(0); // reserved

        // length (delayed)
        int sizePos = fw.NextPosition;
        fw.NextPosition += 4;

        fw.WriteLONG(Language);

        int cntPos = fw.NextPosition;
        // Group count and length are both patched after the groups are written.
        fw.NextPosition += 4; // groupCount (delayed)

        int entryCount = _mapGroups.Length, groupCount = 0;

        if (glyphIDs == null)
        {
          for (int Mr = 0; Mr < entryCount; Mr++)
          {
            MapGroup cmItem = _mapGroups[Mr];
            fw.WriteLONG(cmItem.StartCharCode);
            fw.WriteLONG(cmItem.EndCharCode);
            fw.WriteLONG(cmItem.StartGlyphID);
          }

          groupCount = entryCount;
        }
        else
        {
          for (int gi = 0; gi < entryCount; gi++)
          {
            MapGroup mg = _mapGroups[gi];

            int startIndex = -1;
            int groupStart = mg.StartCharCode;
            int groupLength = mg.EndCharCode - groupStart + 1;
            int groupStartID = mg.StartGlyphID;

            // Example: group 0x100 to 0x104 starting at glyph 50 with glyphs 50, 51 and 53 kept
            // writes 0x100 to 0x101 from 50 and 0x103 to 0x103 from 53.
            for (int i = 0; i < groupLength; i++)
            {
              // The glyph ID is truncated to 16 bits before the lookup, as Map truncates its
              // result.
              if (glyphIDs.Contains((ushort)(groupStartID + i)))
              {
                if (startIndex < 0) startIndex = i;
              }
              else if (startIndex >= 0)
              {
                fw.WriteLONG(groupStart + startIndex);
                // The run ended at the previous code, i - 1.
                fw.WriteLONG(groupStart + i - 1);
                fw.WriteLONG(groupStartID + startIndex);
                startIndex = -1;
                groupCount++;
              }
            }

            // A run reaching the group's last code is closed here.
            if (startIndex >= 0)
            {
              fw.WriteLONG(groupStart + startIndex);
              fw.WriteLONG(groupStart + groupLength - 1);
              fw.WriteLONG(groupStartID + startIndex);
              groupCount++;
            }
          }
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteLONG(p1 - p0);
        
        // groupCount
        fw.NextPosition = cntPos;
        fw.WriteLONG(groupCount);

        fw.NextPosition = p1;
      }

      /// <summary>
      /// Same run splitting, keyed on codes in utf32Chars instead of glyphs.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(12); // format
        fw.WriteUSHORT(0); // reserved

        // length (delayed)
        int sizePos = fw.NextPosition;
        fw.NextPosition += 4;

        fw.WriteLONG(Language);

        int cntPos = fw.NextPosition;
        fw.NextPosition += 4; // groupCount (delayed)

        int entryCount = _mapGroups.Length, groupCount = 0;

        if (utf32Chars == null)
        {
          for (int Mr = 0; Mr < entryCount; Mr++)
          {
            MapGroup cmItem = _mapGroups[Mr];
            fw.WriteLONG(cmItem.StartCharCode);
            fw.WriteLONG(cmItem.EndCharCode);
            fw.WriteLONG(cmItem.StartGlyphID);
          }

          groupCount = entryCount;
        }
        else
        {
          for (int gi = 0; gi < entryCount; gi++)
          {
            MapGroup mg = _mapGroups[gi];

            int startIndex = -1;
            int groupStart = mg.StartCharCode;
            int groupLength = mg.EndCharCode - groupStart + 1;
            int groupStartID = mg.StartGlyphID;

            for (int i = 0; i < groupLength; i++)
            {
              if (utf32Chars.Contains(groupStart + i))
              {
                if (startIndex < 0) startIndex = i;
              }
              else if (startIndex >= 0)
              {
                fw.WriteLONG(groupStart + startIndex);
                fw.WriteLONG(groupStart + i - 1);
                fw.WriteLONG(groupStartID + startIndex);
                startIndex = -1;
                groupCount++;
              }
            }

            if (startIndex >= 0)
            {
              fw.WriteLONG(groupStart + startIndex);
              fw.WriteLONG(groupStart + groupLength - 1);
              fw.WriteLONG(groupStartID + startIndex);
              groupCount++;
            }
          }
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteLONG(p1 - p0);

        // groupCount
        fw.NextPosition = cntPos;
        fw.WriteLONG(groupCount);

        fw.NextPosition = p1;
      }

      internal MapGroup[] MapGroups => _mapGroups;

      internal struct MapGroup
      {
        public int StartCharCode, EndCharCode, StartGlyphID;

        public MapGroup(int startCharCode, int endCharCode, int startGlyphID)
        {
          StartCharCode = startCharCode;
          EndCharCode = endCharCode;
          StartGlyphID = startGlyphID;
        }
      }

      public override int Format => 12;

      /// <summary>
      /// Binary search by code range, which needs groups sorted and not overlapping; returns
      /// StartGlyphID plus the code's offset in its group, truncated to 16 bits, or 0 if no group
      /// holds c. Example: group 0x100 to 0x1FF from glyph 10 maps 0x105 to 15.
      /// </summary>
      public override ushort Map(int c)
      {
        int l = 0, r = _mapGroups.Length - 1;

        while (l <= r)
        {
          int g = (l + r) >> 1;
          var ch = _mapGroups[g];

          if (ch.EndCharCode < c)
          {
            l = g + 1;
          }
          else if (ch.StartCharCode > c)
          {
            r = g - 1;
          }
          else
          {
            return (ushort)(ch.StartGlyphID + c - ch.StartCharCode);
          }
        }

        return 0;
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat13 : CmapSubtable
    {
      /// <summary>
      /// Many-to-one groups: every code in a group maps to the same GlyphID.
      /// </summary>
      private readonly MapGroup[] _mapGroups;

      /// <summary>
      /// Same header and 12-byte group layout as format 12, but the third value is the one glyph
      /// for the whole range.
      /// </summary>
      internal unsafe CmapFormat13(byte* p, uint pe) : base(pe)
      {
        // format, reserved : 2 bytes each. length, language, numGroups : 4 bytes each.
        SetLanguage(BE.ReadLONG(p + 8));

        int numGroups = BE.ReadLONG(p + 12);
        p += 16;

        _mapGroups = new MapGroup[numGroups];

        for (int i = 0; i < numGroups; i++)
        {
          _mapGroups[i] = new MapGroup(
            BE.ReadLONG(p), BE.ReadLONG(p + 4), BE.ReadLONG(p + 8));

          p += 12; // each row is 3 sets of 4 bytes.
        }
      }

      public override bool Serializable => true;

      /// <summary>
      /// With a glyph set, whole groups are kept or dropped by their single glyph, so nothing is
      /// split.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<ushort> glyphIDs)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(13); // format
        fw.WriteUSHORT(0); // reserved

        // length (delayed)
        int sizePos = fw.NextPosition;
        fw.NextPosition += 4;

        fw.WriteLONG(Language);

        int cntPos = fw.NextPosition;
        fw.NextPosition += 4; // groupCount (delayed)

        var groups = _mapGroups;
        int groupCount;

        if (glyphIDs == null)
        {
          groupCount = groups.Length;

          for (int i = 0; i < groupCount; i++)
          {
            MapGroup mg = groups[i];
            fw.WriteLONG(mg.StartCharCode);
            fw.WriteLONG(mg.EndCharCode);
            fw.WriteLONG(mg.GlyphID);
          }
        }
        else
        {
          groupCount = 0;

          for (int i = 0; i < groups.Length; i++)
          {
            MapGroup mg = groups[i];
            
            if (glyphIDs.Contains((ushort)mg.GlyphID))
            {
              fw.WriteLONG(mg.StartCharCode);
              fw.WriteLONG(mg.EndCharCode);
              fw.WriteLONG(mg.GlyphID);
              groupCount++;
            }
          }
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteLONG(p1 - p0);

        // groupCount
        fw.NextPosition = cntPos;
        fw.WriteLONG(groupCount);

        fw.NextPosition = p1;
      }

      /// <summary>
      /// Filtering by code does split a group into runs of requested codes, each keeping the
      /// group's glyph. Example: group 0x10 to 0x14 with 0x12 absent from utf32Chars becomes 0x10
      /// to 0x11 and 0x13 to 0x14.
      /// </summary>
      public override void Serialize(FontWriter fw, HashSet<int> utf32Chars)
      {
        int p0 = fw.NextPosition;

        // table header
        fw.WriteUSHORT(13); // format
        fw.WriteUSHORT(0); // reserved

        // length (delayed)
        int sizePos = fw.NextPosition;
        fw.NextPosition += 4;

        fw.WriteLONG(Language);

        int cntPos = fw.NextPosition;
        fw.NextPosition += 4; // groupCount (delayed)

        MapGroup[] groups = _mapGroups;
        int entryCount = groups.Length, groupCount;

        if (utf32Chars == null)
        {
          groupCount = entryCount;

          for (int i = 0; i < groupCount; i++)
          {
            MapGroup mg = groups[i];
            fw.WriteLONG(mg.StartCharCode);
            fw.WriteLONG(mg.EndCharCode);
            fw.WriteLONG(mg.GlyphID);
          }
        }
        else
        {
          groupCount = 0;

          for (int gi = 0; gi < entryCount; gi++)
          {
            var mg = _mapGroups[gi];

            int startIndex = -1;
            int groupStart = mg.StartCharCode;
            int groupLength = mg.EndCharCode - groupStart + 1;

            for (int i = 0; i < groupLength; i++)
            {
              if (utf32Chars.Contains(groupStart + i))
              {
                if (startIndex < 0) startIndex = i;
              }
              else if (startIndex >= 0)
              {
                fw.WriteLONG(groupStart + startIndex);
                fw.WriteLONG(groupStart + i - 1);
                fw.WriteLONG(mg.GlyphID);
                startIndex = -1;
                groupCount++;
              }
            }

            if (startIndex >= 0)
            {
              fw.WriteLONG(groupStart + startIndex);
              fw.WriteLONG(groupStart + groupLength - 1);
              fw.WriteLONG(mg.GlyphID);
              groupCount++;
            }
          }
        }

        int p1 = fw.NextPosition;

        // length
        fw.NextPosition = sizePos;
        fw.WriteLONG(p1 - p0);

        // groupCount
        fw.NextPosition = cntPos;
        fw.WriteLONG(groupCount);

        fw.NextPosition = p1;
      }

      internal MapGroup[] MapGroups => _mapGroups;

      internal struct MapGroup
      {
        public int StartCharCode, EndCharCode, GlyphID;

        public MapGroup(int startCharCode, int endCharCode, int glyphID)
        {
          StartCharCode = startCharCode;
          EndCharCode = endCharCode;
          GlyphID = glyphID;
        }
      }

      public override int Format => 13;

      /// <summary>
      /// Same range search as format 12, but a hit returns the group's GlyphID without adding any
      /// offset.
      /// </summary>
      public override ushort Map(int c)
      {
        int l = 0, r = _mapGroups.Length - 1;

        while (l <= r)
        {
          int g = (l + r) >> 1;
          var ch = _mapGroups[g];

          if (ch.EndCharCode < c)
          {
            l = g + 1;
          }
          else if (ch.StartCharCode > c)
          {
            r = g - 1;
          }
          else
          {
            return (ushort)ch.GlyphID;
          }
        }

        return 0;
      }
    }

    /////////////////////////////////////////////////////////////////////////

    internal class CmapFormat14 : CmapSubtable
    {
      /// <summary>
      /// Variation selector records; SearchVarSelector's binary search needs them in ascending
      /// selector order.
      /// </summary>
      private readonly VariationSelector[] _varSelectors;

      /// <summary>
      /// Layout: record count at 6, then 11-byte records from offset 10, each a 3-byte selector, a
      /// 4-byte default table offset and a 4-byte non-default table offset, both relative to the
      /// subtable start; a zero offset leaves that table null.
      /// </summary>
      internal unsafe CmapFormat14(byte* p, uint pe) : base(pe)
      {
        int numOfVarSelRec = BE.ReadLONG(p + 6);
        _varSelectors = new VariationSelector[numOfVarSelRec];
        int offsetDefaultUVS, offsetNonDefaultUVS;

        for (int i = 0, a = 10; i < numOfVarSelRec; i++)
        {
          var vs = new VariationSelector(BE.ReadUINT24_Int(p, a));

          _varSelectors[i] = vs;

          offsetDefaultUVS = BE.ReadLONG(p, a + 3);
          offsetNonDefaultUVS = BE.ReadLONG(p, a + 7);

          if (offsetDefaultUVS > 0)
          {
            // Each default range is one 4-byte value: a 3-byte start code in the upper 24 bits and
            // a 1-byte extra count in the low 8, unpacked by ContainsInDefaultUvs.
            int numUnicodeValueRanges = BE.ReadLONG(p, offsetDefaultUVS);

            vs.DefaultTable = new uint[numUnicodeValueRanges];
            offsetDefaultUVS += 4;

            for (int b = 0; b < numUnicodeValueRanges; b++)
            {
              vs.DefaultTable[b] = BE.ReadULONG(p, offsetDefaultUVS);
              offsetDefaultUVS += 4;
            }
          }

          if (offsetNonDefaultUVS > 0)
          {
            int numNonDefaultUVS = BE.ReadLONG(p, offsetNonDefaultUVS);
            var uvs = new UvsMapping[numNonDefaultUVS];
            vs.UvsMaps = uvs;
            offsetNonDefaultUVS += 4;

            for (int b = 0; b < numNonDefaultUVS; b++)
            {
              // Non-default entries are 5 bytes: a 3-byte code and a 2-byte glyph ID.
              uvs[b] = new UvsMapping(
                BE.ReadUINT24_Int(p, offsetNonDefaultUVS), 
                BE.ReadUSHORT(p, offsetNonDefaultUVS + 3));

              offsetNonDefaultUVS += 5;
            }
          }

          a += 11; // each row has 11 bytes.
        }
      }

      internal VariationSelector[] VariationSelectors => _varSelectors;

      public override int Format => 14;

      /// <summary>
      /// Binary search by selector code; null when the font has no record for it.
      /// </summary>
      public VariationSelector SearchVarSelector(int varSelectorCode)
      {
        int l = 0, r = _varSelectors.Length - 1;

        while (l <= r)
        {
          int g = (l + r) >> 1;
          var v = _varSelectors[g];

          if (v.VarSelectorCode < varSelectorCode)
          {
            l = g + 1;
          }
          else if (v.VarSelectorCode > varSelectorCode)
          {
            r = g - 1;
          }
          else
          {
            return v;
          }
        }

        return null;
      }

      /// <summary>
      /// Linear scan returning the first selector whose default table lists charCode, or -1 when
      /// none does.
      /// </summary>
      public int GetDefaultVarSelectorCode(int charCode)
      {
        foreach (VariationSelector vs in _varSelectors)
        {
          if (vs.ContainsInDefaultUvs(charCode)) return vs.VarSelectorCode;
        }

        return -1;
      }

      /// <summary>
      /// One selector's data: DefaultTable holds packed ranges and UvsMaps code-to-glyph pairs;
      /// either stays null when its offset was zero.
      /// </summary>
      public class VariationSelector
      {
        public int VarSelectorCode;
        public uint[] DefaultTable;
        public UvsMapping[] UvsMaps;

        public VariationSelector(int varSelectorCode) => VarSelectorCode = varSelectorCode;

        /// <summary>
        /// Binary search over packed ranges: the start is dr &gt;&gt; 8 and the range runs
        /// inclusive to start + (dr &amp; 0xFF). Example: 0x004E0003 covers 0x4E00 to 0x4E03. False
        /// when there is no default table.
        /// </summary>
        public bool ContainsInDefaultUvs(int charCode)
        {
          var dt = DefaultTable;

          if (dt != null)
          {
            int top = dt.Length - 1, bottom = 0;

            while (bottom <= top)
            {
              int g = (bottom + top) >> 1;
              var dr = dt[g];
              int first = (int)(dr >> 8);

              if (first > charCode)
              {
                top = g - 1;
              }
              else
              {
                first += (int)(dr & 0xFF);

                if (first < charCode)
                  bottom = g + 1;
                else
                  return true;
              }
            }
          }

          return false;
        }

        /// <summary>
        /// Binary search by code; returns the listed glyph ID, or 0 when the code is not listed or
        /// there is no non-default table.
        /// </summary>
        public ushort MapWithNonDefaultUvs(int charCode)
        {
          var uvs = UvsMaps;

          if (uvs != null)
          {
            int top = uvs.Length - 1, bottom = 0;

            while (bottom <= top)
            {
              int g = (bottom + top) >> 1;
              var item = uvs[g];
              int unicodeValue = item.UnicodeValue;

              if (unicodeValue < charCode)
              {
                bottom = g + 1;
              }
              else if (unicodeValue > charCode)
              {
                top = g - 1;
              }
              else
              {
                return item.GlyphID;
              }
            }
          }

          return 0;
        }
      }

      public struct UvsMapping
      {
        public int UnicodeValue;
        public ushort GlyphID;

        public UvsMapping(int unicodeValue, ushort glyphID)
        {
          this.UnicodeValue = unicodeValue;
          this.GlyphID = glyphID;
        }
      }
    }
  }
}
