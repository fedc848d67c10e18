/*
 * Reads the 'maxp' table in one of two forms and writes back the same form it read. Version 1.0
 * carries the glyph count and thirteen outline and hinting limits, while version 0.5 carries only
 * the glyph count. An unrecognised version is reported through Err.UnsupportedMaxpVersion; if that
 * call returns, the table is handled as version 0.5. Version1 tells callers whether the Max
 * properties hold read values or just the default zero. Those properties widen the stored 16-bit
 * values to int.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class MaximumProfileTable : IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _numGlyphs;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxPoints;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxContours;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxCompositePoints;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxCompositeContours;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxZones;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxTwilightPoints;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxStorage;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxFunctionDefs;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxInstructionDefs;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxStackElements;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxSizeOfInstructions;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxComponentElements;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _maxComponentDepth;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly bool _version1;

        //@C1IgnoreNamespace
        internal unsafe MaximumProfileTable(byte* p)
        {
            // The version is a 32-bit fixed value: 0x00010000 stands for 1.0 and 0x00005000 for
            // 0.5.
            var ovp = BE.ReadULONG(p);
            if (ovp == 0x00010000u)
            {
                _version1 = true;
            }
            else if (ovp == 0x00005000u)
                _version1 = false;
            else
            {
                // If this call returns, parsing continues as version 0.5. Only the glyph count is
                // read, and the later Serialize writes the 0.5 form.
                Err.UnsupportedMaxpVersion(ovp);
                _version1 = false;
            }

            // The glyph count is at offset 4 in both versions.
            _numGlyphs = BE.ReadUSHORT(p + 4);

            // The thirteen limits occupy offsets 6 to 30, two bytes each. In the 0.5 form they are
            // not read and keep their default zero.
            if (_version1)
            {
                _maxPoints = BE.ReadUSHORT(p + 6);
                _maxContours = BE.ReadUSHORT(p + 8);
                _maxCompositePoints = BE.ReadUSHORT(p + 10);
                _maxCompositeContours = BE.ReadUSHORT(p + 12);
                _maxZones = BE.ReadUSHORT(p + 14);
                _maxTwilightPoints = BE.ReadUSHORT(p + 16);
                _maxStorage = BE.ReadUSHORT(p + 18);
                _maxFunctionDefs = BE.ReadUSHORT(p + 20);
                _maxInstructionDefs = BE.ReadUSHORT(p + 22);
                _maxStackElements = BE.ReadUSHORT(p + 24);
                _maxSizeOfInstructions = BE.ReadUSHORT(p + 26);
                _maxComponentElements = BE.ReadUSHORT(p + 28);
                _maxComponentDepth = BE.ReadUSHORT(p + 30);
            }
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var tbl = new TableRec { Tag = TableTag.maxp, Offset = fw.NextPosition };
            // The 0.5 form is 6 bytes: a 4-byte version and a 2-byte glyph count.
            if (!_version1)
            {
                fw.WriteLONG(0x00005000);
                fw.WriteUSHORT(_numGlyphs);
            }
            else
            {
                // The 1.0 form is 32 bytes: a 4-byte version plus fourteen 2-byte fields.
                fw.EnsureExtraSpace(32);
                fw.WriteLONG(0x00010000);
                fw.WriteUSHORT(_numGlyphs);
                fw.WriteUSHORT(_maxPoints);
                fw.WriteUSHORT(_maxContours);
                fw.WriteUSHORT(_maxCompositePoints);
                fw.WriteUSHORT(_maxCompositeContours);
                fw.WriteUSHORT(_maxZones);
                fw.WriteUSHORT(_maxTwilightPoints);
                fw.WriteUSHORT(_maxStorage);
                fw.WriteUSHORT(_maxFunctionDefs);
                fw.WriteUSHORT(_maxInstructionDefs);
                fw.WriteUSHORT(_maxStackElements);
                fw.WriteUSHORT(_maxSizeOfInstructions);
                fw.WriteUSHORT(_maxComponentElements);
                fw.WriteUSHORT(_maxComponentDepth);
            }

            // The recorded length is 6 or 32, and the padding written afterwards is excluded.
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
            fw.PadToFourBytePosition();
        }

        //@C1IgnoreExcess
        public bool Version1
        {
            get 
            { 
                return _version1;
            }
        }

        //@C1IgnoreExcess
        public ushort NumGlyphs 
        {
            get 
            { 
                return _numGlyphs;
            }
        }

        //@C1IgnoreExcess
        public int MaxPoints 
        { 
            get 
            { 
                return _maxPoints;
            }
        }

        //@C1IgnoreExcess
        public int MaxContours 
        { 
            get 
            { 
                return _maxContours;
            }
        }

        //@C1IgnoreExcess
        public int MaxCompositePoints 
        { 
            get 
            { 
                return _maxCompositePoints;
            }
        }

        //@C1IgnoreExcess
        public int MaxCompositeContours 
        { 
            get 
            { 
                return _maxCompositeContours;
            }
        }

        //@C1IgnoreExcess
        public int MaxZones 
        { 
            get 
            { 
                return _maxZones;
            }
        }

        //@C1IgnoreExcess
        public int MaxTwilightPoints 
        { 
            get 
            { 
                return _maxTwilightPoints;
            }
        }

        //@C1IgnoreExcess
        public int MaxStorage 
        { 
            get 
            { 
                return _maxStorage;
            }
        }

        //@C1IgnoreExcess
        public int MaxFunctionDefs 
        { 
            get 
            { 
                return _maxFunctionDefs;
            }
        }

        //@C1IgnoreExcess
        public int MaxInstructionDefs 
        { 
            get 
            { 
                return _maxInstructionDefs;
            }
        }

        //@C1IgnoreExcess
        public int MaxStackElements 
        { 
            get 
            { 
                return _maxStackElements;
            }
        }

        //@C1IgnoreExcess
        public int MaxSizeOfInstructions 
        { 
            get 
            { 
                return _maxSizeOfInstructions;
            }
        }

        //@C1IgnoreExcess
        public int MaxComponentElements 
        { 
            get 
            { 
                return _maxComponentElements;
            }
        }

        //@C1IgnoreExcess
        public int MaxComponentDepth 
        { 
            get 
            { 
                return _maxComponentDepth;
            }
        }
    }
}
