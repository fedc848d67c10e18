/*
 * Parses an OpenType CPAL color palette table into CpalPalette objects, each holding a color array
 * plus an optional label and background-usability flags. The CpalDrawTable constructor reads the
 * palettes. For version 1 and later it also reads the type flags and the name IDs of palette and
 * entry labels. Labels stay null until UpdateLabels resolves those name IDs against a naming
 * table, after which LabelsUpdated is true.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Text
{
    internal class CpalPalette
    {
        private readonly uint[] _colors;
        private string _label;
        private bool _usableWithLightBackground;
        private bool _usableWithDarkBackground;
        public CpalPalette(uint[] colors)
        {
            _colors = colors;
        }

        public string Label
        {
            get => _label;
            set => _label = value;
        }
        public uint[] Colors => _colors;
        public bool UsableWithLightBackground
        {
            get => _usableWithLightBackground;
            set => _usableWithLightBackground = value;
        }
        public bool UsableWithDarkBackground
        {
            get => _usableWithDarkBackground;
            set => _usableWithDarkBackground = value;
        }
    }
    internal class CpalDrawTable : IFontTable
    {
        // https://docs.microsoft.com/en-us/typography/opentype/spec/cpal
        private readonly CpalPalette[] _palettes;
        private string[] _entryLabels;
        private readonly ushort[] _paletteLabelIDs;
        private readonly ushort[] _entryLabelIDs;
        private bool _labelsUpdated;

        internal unsafe CpalDrawTable(byte* p)
        {
            // Header fields are big-endian. The color record offset is relative to the table
            // start, and colorRecordsBase indexes 4-byte records.
            var version = BE.ReadUSHORT_Int(p);
            var numPaletteEntries = BE.ReadUSHORT_Int(p + 2);
            var numPalettes = BE.ReadUSHORT_Int(p + 4);
            var numColorRecords = BE.ReadUSHORT_Int(p + 6);
            var colorRecordsBase = (uint*)(p + BE.ReadLONG(p + 8));

            // cp keeps the table start because the version 1 offsets below are also relative to
            // it, while p moves on.
            var cp = p;

            p += 12; // version 0 のヘッダーのスキップ

            // Bytes per palette are 4 per entry; for example, 16 entries copy 64 bytes.
            ulong palSize = (uint)(numPaletteEntries << 2);

            //           palette の処理
            var ps = new CpalPalette[numPalettes]; _palettes = ps;
            for (var i = 0; i < numPalettes; i++)
            {
                // Each palette index is the first color record of that palette, read from the
                // 16-bit array right after the header.
                var paletteIndex = BE.ReadUSHORT_Int(p);
                var colors = new uint[numPaletteEntries];
                // A palette whose records would run past numColorRecords is not copied and keeps
                // all-zero colors. For example, 4 entries starting at record 6 of 8 need records 6
                // to 9 and are skipped.
                if (paletteIndex + numPaletteEntries <= numColorRecords)
                {
                    fixed (uint* colorRecords = colors)
                    {
                        BufferEx.MemoryCopy(
                            colorRecordsBase + paletteIndex,
                            colorRecords,
                            palSize,
                            palSize
                        );
                    }
                }
                ps[i] = new CpalPalette(colors);
                p += 2;
            }

            //           version が 0 より大きい時、version 1 の読み込み処理を行う
            if (version > 0)
            {
                // After the last palette index, p points at the three 32-bit version 1 offsets; an
                // offset of zero means that array is absent.
                var paletteTypesArrayOffset = BE.ReadULONG(p);
                var paletteLabelsArrayOffset = BE.ReadULONG(p + 4);
                var paletteEntryLabelsArrayOffset = BE.ReadULONG(p + 8);

                if (paletteTypesArrayOffset != 0)
                {
                    p = cp + paletteTypesArrayOffset;
                    for (var i = 0; i < numPalettes; i++)
                    {
                        var v = BE.ReadULONG(p);
                        // Bit 0 marks a palette usable on light backgrounds and bit 1 marks it
                        // usable on dark ones; both can be set.
                        if ((v & 1) != 0)
                        {
                            ps[i].UsableWithLightBackground = true;
                        }
                        if ((v & 2) != 0)
                        {
                            ps[i].UsableWithDarkBackground = true;
                        }
                        p += 4;
                    }
                }
                if (paletteLabelsArrayOffset != 0)
                {
                    p = cp + paletteLabelsArrayOffset;
                    _paletteLabelIDs = new ushort[numPalettes];
                    fixed (ushort* paletteLabelIDs = _paletteLabelIDs)
                    {
                        ulong size = (uint)(numPalettes << 1);
                        BufferEx.MemoryCopy(
                            p,
                            paletteLabelIDs,
                            size,
                            size
                        );
                    }
                    for (var i = 0; i < numPalettes; i++)
                    {
                        // Each palette label name ID is decoded as a big-endian value into the
                        // array.
                        _paletteLabelIDs[i] = (ushort)BE.ReadUSHORT_Int(p + (i << 1));
                    }
                }
                if (paletteEntryLabelsArrayOffset != 0)
                {
                    p = cp + paletteEntryLabelsArrayOffset;
                    _entryLabelIDs = new ushort[numPaletteEntries];
                    fixed (ushort* paletteEntryLabelIDs = _entryLabelIDs)
                    {
                        ulong size = (uint)(numPaletteEntries << 1);
                        BufferEx.MemoryCopy(
                            p,
                            paletteEntryLabelIDs,
                            size,
                            size
                        );
                    }
                    for (var i = 0; i < numPaletteEntries; i++)
                    {
                        // Same decoding for the entry label name IDs, one per palette entry and
                        // shared by all palettes.
                        _entryLabelIDs[i] = (ushort)BE.ReadUSHORT_Int(p + (i << 1));
                    }
                }
            }
        }

        public bool LabelsUpdated { get => _labelsUpdated; }

        public CpalPalette[] Palettes { get => _palettes; }

        public string[] EntryLabels { get => _entryLabels; }

        /// <summary>
        /// Resolves the stored name IDs to strings through nt's name records. IDs of 0xFFFF are
        /// skipped and leave their label null. When the font has no label arrays, palette labels
        /// stay null and EntryLabels stays null. Each call rebuilds EntryLabels and sets
        /// LabelsUpdated.
        /// </summary>
        public void UpdateLabels(NamingTable nt)
        {
            var nameRecords = nt.NameRecords;
            var _pli = _paletteLabelIDs;
            if (_pli != null)
            {
                var ps = _palettes;
                for (var i = 0; i < _pli.Length; i++)
                {
                    var nameID = _pli[i];
                    if (nameID != 0xFFFF)
                    {
                        ps[i].Label = Font.RetrieveNameByID(nameRecords, nameID);
                    }
                }
            }
            var _eli = _entryLabelIDs;
            if (_eli != null)
            {
                _entryLabels = new string[_eli.Length];
                for (var i = 0; i < _eli.Length; i++)
                {
                    var nameID = _eli[i];
                    if (nameID != 0xFFFF)
                    {
                        _entryLabels[i] = Font.RetrieveNameByID(nameRecords, nameID);
                    }
                }
            }
            _labelsUpdated = true;
        }
    }
}
