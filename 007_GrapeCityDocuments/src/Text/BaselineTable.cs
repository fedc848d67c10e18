/*
 * Parses an OpenType BASE table from a raw byte pointer into a tree of objects, all built in
 * constructors. The root reads the horizontal and vertical axis offsets. Each AxisTable reads its
 * baseline tag list and its script list. Each script then loads its baseline values, its default
 * min/max extents and its per-language min/max records, all of which resolve to BaseCoord values.
 * Record constructors take a cursor by ref and advance it past their fixed-size record, so the
 * parent loop reads record arrays in sequence. An optional offset of zero leaves the matching
 * reference null.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
namespace GrapeCity.Documents.Text
{
    internal class BaselineTable :IFontTable
    {
        readonly AxisTable _horizAxis, _vertAxis;

        /// <summary>
        /// p must point at the start of the BASE table, because both axis offsets are resolved
        /// against it. The first four bytes are the table version, which is skipped.
        /// </summary>
        unsafe internal BaselineTable(byte* p)
        {
            int horizAxisOffset = BE.ReadUSHORT_Int(p + 4);
            int vertAxisOffset = BE.ReadUSHORT_Int(p + 6);

            // A zero offset means the font has no data for that axis, so HorizAxis or VertAxis
            // stays null.
            if (horizAxisOffset != 0)
            {
                _horizAxis = new AxisTable(p + horizAxisOffset);
            }

            if (vertAxisOffset != 0)
            {
                _vertAxis = new AxisTable(p + vertAxisOffset);
            }
        }

        /// <summary>
        /// Both lists are located by offsets measured from the start of this axis table.
        /// </summary>
        public class AxisTable
        {
            BaselineTag[] _baseTagList;
            BaseScript[] _baseScriptList;

            unsafe internal AxisTable(byte* p)
            {
                int baseTagListOffset = BE.ReadUSHORT_Int(p);
                if (baseTagListOffset != 0)
                {
                    ReadBaseTagList(p + baseTagListOffset);
                }

                // The tags are 4-byte values packed after a 2-byte count. With a count of 3, they
                // sit at p+2, p+6 and p+10.
                unsafe void ReadBaseTagList(byte* p)
                {
                    int count = BE.ReadUSHORT_Int(p);
                    _baseTagList = new BaselineTag[count];
                    p += 2;
                    for (int i = 0; i < count; i++)
                    {
                        _baseTagList[i] = TU.BaselineTagFromValue(BE.ReadULONG(p));
                        p += 4;
                    }
                }

                // pBaseScriptList keeps the list start because each record's offset is relative to
                // it, while p is moved along as a cursor. Each BaseScript constructor advances p
                // by 6 bytes, so record i begins at list+2+6i.
                unsafe void ReadBaseScriptList(byte* p)
                {
                    int count = BE.ReadUSHORT_Int(p);
                    _baseScriptList = new BaseScript[count];
                    byte* pBaseScriptList = p;
                    p += 2;
                    for (int i = 0; i < count; i++)
                    {
                        _baseScriptList[i] = new BaseScript(ref p, pBaseScriptList);
                    }
                }

                // This call uses the outer p, the axis table start, and reads the script list
                // offset stored two bytes after the tag list offset. The local function's
                // parameter shadows that p.
                ReadBaseScriptList(p + BE.ReadUSHORT_Int(p + 2));
            }
            public BaselineTag[] BaseTagList => _baseTagList;
            public BaseScript[] BaseScriptList => _baseScriptList;
        }

        public AxisTable HorizAxis => _horizAxis;
        public AxisTable VertAxis => _vertAxis;

        public class BaseScript
        {
            readonly ScriptTag _baseScriptTag;
            BaseValues _baseValues;
            MinMax _defaultMinMax;
            BaseLangSys[] _baseLangSysRecs;

            /// <summary>
            /// p is the caller's cursor at a 6-byte script record: a 4-byte tag followed by a
            /// 2-byte offset measured from pBaseScriptList. The record is parsed and then p is
            /// moved past it.
            /// </summary>
            unsafe internal BaseScript(ref byte* p, byte* pBaseScriptList)
            {
                _baseScriptTag = TU.ScriptTagFromValue(BE.ReadULONG(p));

                // Here p is the BaseScript table itself. Its baseValues and defaultMinMax offsets,
                // like the language-system records' offsets, are resolved against this table
                // start.
                unsafe void ReadBaseScript(byte* p)
                {
                    int baseValuesOffset = BE.ReadUSHORT_Int(p);
                    if (baseValuesOffset != 0)
                    {
                        _baseValues = new BaseValues(p + baseValuesOffset);
                    }

                    int defaultMinMaxOffset = BE.ReadUSHORT_Int(p + 2);
                    if (defaultMinMaxOffset != 0)
                    {
                        _defaultMinMax = new MinMax(p + defaultMinMaxOffset);
                    }

                    // The array is allocated even when the count is 0, so BaseLangSysRecs is empty
                    // rather than null.
                    int baseLangSysCount = BE.ReadUSHORT_Int(p + 4);                    
                    _baseLangSysRecs = new BaseLangSys[baseLangSysCount];
                    if (baseLangSysCount > 0)
                    {
                        byte* pBaseScript = p;
                        p += 6;
                        for (int i = 0; i < baseLangSysCount; i++)
                        {
                            _baseLangSysRecs[i] = new BaseLangSys(ref p, pBaseScript);
                        }
                    }
                }

                ReadBaseScript(pBaseScriptList + BE.ReadUSHORT_Int(p + 4));
                // This advances the caller's cursor to the next script record, which is what lets
                // ReadBaseScriptList fill its array by plain iteration.
                p = p + 6;
            }

            public ScriptTag BaseScriptTag => _baseScriptTag;
            public BaseValues BaseValues => _baseValues;
            public MinMax DefaultMinMax => _defaultMinMax;
            public BaseLangSys[] BaseLangSysRecs => _baseLangSysRecs;
        }

        public class BaseValues
        {
            /// <summary>
            /// DefaultIndex is stored as read from the font and is not checked against the
            /// BaseCoords length.
            /// </summary>
            readonly int _defaultIndex;
            readonly BaseCoord[] _baseCoords;
            unsafe internal BaseValues(byte* p)            
            {
                _defaultIndex = BE.ReadUSHORT_Int(p);
                int count = BE.ReadUSHORT_Int(p + 2);

                _baseCoords = new BaseCoord[count];
                // The coordinate offsets are relative to the BaseValues start, so that start is
                // kept while p steps through the 2-byte offset array from p+4. For example, an
                // offset of 10 read at p+6 is resolved to pBaseValues+10, which is the second
                // coordinate.
                byte* pBaseValues = p;
                p += 4;
                for (int i = 0; i < count; i++)
                {
                    _baseCoords[i] = new BaseCoord(pBaseValues + BE.ReadUSHORT_Int(p));
                    p += 2;
                }
            }

            public int DefaultIndex => _defaultIndex;
            public BaseCoord[] BaseCoords => _baseCoords;
        }

        public class BaseLangSys
        {
            readonly LangSysTag _baseLangSysTag;
            readonly MinMax _minMax;

            /// <summary>
            /// This reads a 6-byte record (a tag plus a MinMax offset relative to pBaseScript) and
            /// advances the caller's cursor past it.
            /// </summary>
            unsafe internal BaseLangSys(ref byte* p, byte* pBaseScript)
            {
                _baseLangSysTag = TU.LangSysTagFromValue(BE.ReadULONG(p));
                _minMax = new MinMax(pBaseScript + BE.ReadUSHORT_Int(p + 4));
                p = p + 6;
            }

            public LangSysTag BaseLangSysTag => _baseLangSysTag;
            public MinMax MinMax => _minMax;
        }

        public class MinMax
        {
            readonly BaseCoord _minCoord, _maxCoord;
            readonly FeatureMinMax[] _featureRecs;

            /// <summary>
            /// The min and max coordinate offsets and the feature record offsets are all relative
            /// to this MinMax start. A zero coordinate offset leaves MinCoord or MaxCoord null.
            /// </summary>
            unsafe internal MinMax(byte* p)
            {
                int minCoordOffset = BE.ReadUSHORT_Int(p);
                if (minCoordOffset != 0)
                {
                    _minCoord = new BaseCoord(p + minCoordOffset);
                }

                int maxCoordOffset = BE.ReadUSHORT_Int(p + 2);
                if (maxCoordOffset != 0)
                {
                    _maxCoord = new BaseCoord(p + maxCoordOffset);
                }

                // As with the language-system records, the array exists even when it is empty.
                int featureRecCount = BE.ReadUSHORT_Int(p + 4);
                _featureRecs = new FeatureMinMax[featureRecCount];
                if (featureRecCount > 0)
                {
                    byte* pMinMax = p;
                    p += 6;
                    for (int i = 0; i < featureRecCount; i++)
                    {
                        _featureRecs[i] = new FeatureMinMax(ref p, pMinMax);
                    }
                }
            }

            public BaseCoord MinCoord => _minCoord;
            public BaseCoord MaxCoord => _maxCoord;
            public FeatureMinMax[] FeatureRecs => _featureRecs;
        }

        public class FeatureMinMax
        {
            readonly FeatureTag _featureTag;
            readonly BaseCoord _minCoord, _maxCoord;

            /// <summary>
            /// Each record is 8 bytes: a 4-byte feature tag followed by min and max offsets that
            /// are resolved against pMinMax, not the record itself.
            /// </summary>
            unsafe internal FeatureMinMax(ref byte* p, byte *pMinMax)
            {
                _featureTag = TU.FeatureTagFromValue(BE.ReadULONG(p));

                int minCoordOffset = BE.ReadUSHORT_Int(p + 4);
                if (minCoordOffset != 0)
                {
                    _minCoord = new BaseCoord(pMinMax + minCoordOffset);
                }

                int maxCoordOffset = BE.ReadUSHORT_Int(p + 6);
                if (maxCoordOffset != 0)
                {
                    _maxCoord = new BaseCoord(pMinMax + maxCoordOffset);
                }

                // This moves the shared cursor to the next feature record for the loop in MinMax.
                p = p + 8;
            }

            public FeatureTag FeatureTag => _featureTag;
            public BaseCoord MinCoord => _minCoord;
            public BaseCoord MaxCoord => _maxCoord;

        }

        /// <summary>
        /// This holds the coordinate from a BaseCoord table of any format. The glyph and point
        /// fields are filled only for format 2.
        /// </summary>
        public class BaseCoord
        {
            readonly short _coordinate;
            // format2
            readonly ushort _referenceGlyphID;
            // format2
            readonly ushort _baseCoordPoint;

            unsafe internal BaseCoord(byte* p)
            {
                int format = BE.ReadUSHORT_Int(p);
                _coordinate = BE.ReadSHORT(p + 2);
                // For any format other than 2, ReferenceGlyphID and BaseCoordPoint stay 0, so
                // format 1 and 3 tables give only the coordinate.
                if (format == 2)
                {
                    _referenceGlyphID = BE.ReadUSHORT(p + 4);
                    _baseCoordPoint = BE.ReadUSHORT(p + 6);
                }
            }

            public short Coordinate => _coordinate;
            public ushort ReferenceGlyphID=> _referenceGlyphID;
            public ushort BaseCoordPoint => _baseCoordPoint;
        }
    }

}
