/*
 * Parses a VDMX table from a raw big-endian buffer into ratio ranges and one group of per-size
 * height records for each ratio, and writes the same data back. The constructor reads the ratio
 * records, then follows the offset array, which is relative to the table start, to build each
 * group. Serialize writes the header and ratios, leaves a gap for the offsets and writes every
 * group. It then rewinds to fill the gap.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Text
{
    internal unsafe class VerticalDeviceMetricsTable : IFontTable
    {
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct VTable
        {
            private readonly ushort _yPelHeight;
            private readonly short _yMax;
            private readonly short _yMin;

            internal VTable(ushort yPelHeight, short yMax, short yMin)
            {
                _yPelHeight = yPelHeight;
                _yMax = yMax;
                _yMin = yMin;
            }

            public ushort YPelHeight => _yPelHeight;
            public short YMax => _yMax;
            public short YMin => _yMin;
        }

        public class VdmxGroup
        {
            private readonly VTable[] _entries;
            private readonly byte _startsz;
            private readonly byte _endsz;

            /// <summary>
            /// A group holds a record count, start and end size bytes, then 6-byte records of pixel
            /// height, max and min. p must point at the group itself.
            /// </summary>
            internal VdmxGroup(byte* p)
            {
                int numRecs = BE.ReadUSHORT_Int(p);
                _startsz = p[2];
                _endsz = p[3];

                p += 4;

                _entries = new VTable[numRecs];
                for (int i = 0; i < numRecs; i++)
                {
                    var yPelHeight = BE.ReadUSHORT(p);
                    var yMax = BE.ReadSHORT(p + 2);
                    var yMin = BE.ReadSHORT(p + 4);
                    _entries[i] = new VTable(yPelHeight, yMax, yMin);
                    p += 6;
                }
            }

            public VTable[] Entries => _entries;
            public byte Startsz => _startsz;
            public byte Endsz => _endsz;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RatioRange
        {
            private readonly VdmxCharSet _charSet;
            private readonly byte _xRatio;
            private readonly byte _yStartRatio;
            private readonly byte _yEndRatio;

            /// <summary>
            /// The same charset byte maps to different members by version: 0 is NoSubsetV0 in
            /// version 0 but AnsiV1 otherwise, and any non-zero byte the reverse. Serialize maps
            /// AnsiV0 and NoSubsetV1 back to 1, so a non-zero byte other than 1 is written out as
            /// 1.
            /// </summary>
            internal RatioRange(byte* p, bool v0)
            {
                if (*p == 0)
                {
                    _charSet = v0 ? VdmxCharSet.NoSubsetV0 : VdmxCharSet.AnsiV1;
                }
                else
                {
                    _charSet = v0 ? VdmxCharSet.AnsiV0 : VdmxCharSet.NoSubsetV1;
                }

                _xRatio = p[1];
                _yStartRatio = p[2];
                _yEndRatio = p[3];
            }

            public VdmxCharSet CharSet => _charSet;
            public byte XRatio => _xRatio;
            public byte YStartRatio => _yStartRatio;
            public byte YEndRatio => _yEndRatio;
        }

        private readonly RatioRange[] _ratioRanges;
        private readonly VdmxGroup[] _groups;
        private readonly ushort _numRatios;
        private readonly ushort _version;

        internal VerticalDeviceMetricsTable(byte* p)
        {
            _version = BE.ReadUSHORT(p);
            // The count at byte 2 is not read. One group is built per ratio, and Serialize writes
            // the ratio count into both header count fields.
            _numRatios = BE.ReadUSHORT(p + 4);
            int numRecs = _numRatios;

            var offsetBase = p;
            p += 6;

            _ratioRanges = new RatioRange[numRecs];
            bool v0 = _version == 0;
            for (int i = 0; i < numRecs; i++)
            {
                _ratioRanges[i] = new RatioRange(p, v0);
                p += 4;
            }

            // The offsets follow the ratio records. Ratios that share one offset still get
            // separate group objects, and each one is written out again.
            _groups = new VdmxGroup[numRecs];
            for (int i = 0; i < numRecs; i++)
            {
                _groups[i] = new VdmxGroup(offsetBase + BE.ReadUSHORT_Int(p));
                p += 2;
            }
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var rec = new TableRec
            {
                Tag = TableTag.VDMX,
                Offset = fw.NextPosition
            };
            int groupOffset = fw.NextPosition;

            int count = _numRatios;
            // Reserves the 6-byte header plus 4 bytes per ratio record and 2 per offset slot; for
            // example, 3 ratios need 24 bytes.
            fw.EnsureExtraSpace(count * 6 + 6);
            fw.WriteUSHORT(_version);
            fw.WriteInt_USHORT(count);
            fw.WriteInt_USHORT(count);

            for (int i = 0; i < count; i++)
            {
                var rr = _ratioRanges[i];
                uint v = 0;
                if (rr.CharSet == VdmxCharSet.AnsiV0 || rr.CharSet == VdmxCharSet.NoSubsetV1)
                    v = 1;

                // Packs charset, xRatio, yStartRatio and yEndRatio into one 32-bit value, charset
                // in the top byte; for example, 1, 1, 1, 1 gives 0x01010101.
                v = ((v << 8 | rr.XRatio) << 8 | rr.YStartRatio) << 8 | rr.YEndRatio;

                // writing 4 bytes
                fw.WriteULONG(v);
            }

            int groupTable = fw.NextPosition;
            var offsets = new int[count];
            // Group positions are unknown until the groups are written, so the slots are skipped
            // here and filled afterwards.
            fw.NextPosition += count * 2; // offset slots

            for (int i = 0; i < count; i++)
            {
                offsets[i] = fw.NextPosition;
                var grp = _groups[i];

                int numEntries = grp.Entries.Length;
                fw.EnsureExtraSpace(numEntries * 6 + 4);
                fw.WriteInt_USHORT(numEntries);
                fw.WriteBYTE(grp.Startsz);
                fw.WriteBYTE(grp.Endsz);

                for (int j = 0; j < numEntries; j++)
                {
                    var vt = grp.Entries[j];
                    fw.WriteUSHORT(vt.YPelHeight);
                    fw.WriteSHORT(vt.YMax);
                    fw.WriteSHORT(vt.YMin);
                }
            }

            int endposition = fw.NextPosition;
            // Rewinds to the slots and writes each group's position relative to the table start.
            // For example, with 2 ratios the first group sits at 6+8+4 = 18.
            fw.NextPosition = groupTable;
            for (int i = 0; i < count; i++)
            {
                fw.WriteInt_USHORT(offsets[i] - groupOffset);
            }

            // Restores the end of the group data so the length and padding cover the whole table.
            fw.NextPosition = endposition;

            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            fw.PadToFourBytePosition();
        }

        public int NumRatios => _numRatios;
        public RatioRange[] RatioRanges => _ratioRanges;
        public VdmxGroup[] Groups => _groups;
    }

}
