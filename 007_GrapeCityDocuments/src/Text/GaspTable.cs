/*
 * Holds a font's gasp table, which pairs upper ppem limits with rendering behavior flags. It is
 * read from raw big-endian bytes and written back unchanged by Serialize.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
  internal class GaspTable : IFontTable
  {
    private readonly ushort[] _maxPpems;
    private readonly GaspFlags[] _behaviors;
    private readonly int _numRanges;
    private readonly ushort _version;

    /// <summary>
    /// Layout: version, range count, then 4-byte pairs of max ppem and behavior flags.
    /// </summary>
    internal unsafe GaspTable(byte* p)
    {
      _version = BE.ReadUSHORT(p);

      int numRanges = BE.ReadUSHORT_Int(p + 2);

      _numRanges = numRanges;
      _maxPpems = new ushort[numRanges];
      _behaviors = new GaspFlags[numRanges];
      p += 4;
      for (int i = 0; i < numRanges; i++)
      {
        _maxPpems[i] = BE.ReadUSHORT(p);
        _behaviors[i] = (GaspFlags)BE.ReadUSHORT(p + 2);
        p += 4;
      }
    }

    /// <summary>
    /// Writes the table at the writer's current position and records its offset and length.
    /// Example: 3 ranges take 4 + 3 × 4 = 16 bytes. The length is taken before padding, so the
    /// four-byte alignment is not counted.
    /// </summary>
    internal void Serialize(FontWriter fw, List<TableRec> tables)
    {
      TableRec tableRec = new TableRec
      {
        Tag = TableTag.gasp,
        Offset = fw.NextPosition
      };

      fw.EnsureExtraSpace(_numRanges * 4 + 4);
      fw.WriteUSHORT(_version);
      fw.WriteInt_USHORT(_numRanges);

      for (int i = 0; i < _numRanges; i++)
      {
        fw.WriteUSHORT(_maxPpems[i]);
        fw.WriteUSHORT((ushort)_behaviors[i]);
      }

      tableRec.Length = fw.NextPosition - tableRec.Offset;
      tables.Add(tableRec);

      fw.PadToFourBytePosition();
    }

    public int NumRanges => _numRanges;

    public ushort[] MaxPpems => _maxPpems;

    public GaspFlags[] Behaviors => _behaviors;
  }
}
