using System;
using System.Collections.Generic;
using System.Text;

namespace C1.Util
{
    public partial class FontSubSet
    {
        #region Constants
        // Bidi directional status entries: the embedding level in the low bits, then the override
        // and isolate bits (UAX #9, X1-X8).
        private const int MaxEmbeddingDepth = 125;
        private const int EmbeddingLevelMask = 0x7F;
        private const int LTR_DirectionalOverride = 0x80;
        private const int RTL_DirectionalOverride = 0x100;
        private const int DirectionalOverrideMask = LTR_DirectionalOverride | RTL_DirectionalOverride;
        private const int IsolateStatus = 0x200;
        // BD16: the bracket pair stack holds at most 63 entries.
        private const int MaxBracketStackDepth = 63;
        // Extra advance, as a fraction of the em, that a simulated bold glyph takes.
        private const float BoldFontAddAdvanceFactor = 0.02f;
        #endregion

        #region Fields
        private static readonly Dictionary<FontKey, FontSubSet> _cache = new Dictionary<FontKey, FontSubSet>();

        private FontKey _fontKey;
        private string _fontFileName;
        private string _fontFamilyName;
        private string _baseFont2Name;

        // 'head', 'hhea', 'maxp', 'vhea', 'OS/2' and 'post' values, in font units.
        private ushort _unitsPerEm = 1000;
        private short _xLeftBBox, _yTopBBox, _xRightBBox, _yBottomBBox;
        private ushort _style;
        private bool _locaShortTable;
        private ushort _ascent, _descent;
        private short _lineGap;
        private ushort _numberOfHMetrics, _numberOfVMetrics;
        private int _numGlyphs;
        private ushort _verticalAscent, _verticalDescent;
        private short _verticalLineGap;
        private ushort _version, _avgCharWidth, _weight, _fsType, _familyClass;
        private byte[] _panose;
        private ushort _firstCharIndex, _lastCharIndex;
        private short _ascender, _descender;
        private short _sxHeight, _sCapHeight;
        private float _italicAngle;
        private bool _isFixedPitch;

        // Character maps: Mac (1,0), Windows Unicode BMP (3,1) and the full repertoire (3,10).
        // A symbol font keeps its (3,0) map in _cmap_1_0.
        private Dictionary<ushort, ushort> _cmap_1_0;
        private Dictionary<ushort, ushort> _cmap_3_1;
        private Dictionary<int, ushort> _cmap_ext;
        private bool _isFontSpecific;
        private ushort[] _advanceWidths;
        private ushort[] _advanceHeights;
        private int _lastHMetricsIndex, _lastVMetricsIndex;

        // OpenType layout tables.
        private ScriptTable[] _gsubScripts, _gposScripts;
        private FeatureTable[] _gsubFeatures, _gposFeatures;
        private readonly List<GSubLookup> _gsubLookups = new List<GSubLookup>();
        private readonly List<GPosLookup> _gposLookups = new List<GPosLookup>();
        private GlyphClassDef[] _classDefs;
        private KernSubtable[] _kerns;

        // Lookups of the features that depend on the joining form or on vertical text.
        private readonly HashSet<int> _vertLookupIndices = new HashSet<int>();
        private readonly HashSet<int> _mediLookupIndices = new HashSet<int>();
        private readonly HashSet<int> _finaLookupIndices = new HashSet<int>();
        private readonly HashSet<int> _initLookupIndices = new HashSet<int>();
        private readonly HashSet<int> _isolLookupIndices = new HashSet<int>();
        private bool _isVertLookup, _isMediLookup, _isFinaLookup, _isInitLookup, _isIsolLookup;

        // Shaping state, one entry per code point.
        private bool _verticalDirection;
        private bool _rightToLeft;
        private bool _useOldScriptTags;
        private TextFormat _defaultFormat;
        private int _cpCount;
        private int _glyphCount;
        private int[] _codePoints;
        private TextFormat[] _formats;
        private BidiClass[] _bdClasses;
        private byte[] _bdLevels;
        private short[] _directionalStack;
        private BracketStackItem[] _bracketStack;
        private List<BracketListItem> _bracketList;
        private uint[] _isolatingSequences;
        private uint[] _activeSequence;
        private GeneralCategory[] _gCats;
        private CodePointFlags[] _cpFlags;
        private byte[] _lbClasses;
        private ScriptCode[] _scCodes;
        private ScriptExtension[] _scExts;
        private ScriptTag[] _scTags;
        private GlyphInfo[] _clusterMap;
        #endregion

        #region Construction
        /// <summary>
        /// Reads the tables of the font that the key names.
        /// </summary>
        protected FontSubSet(FontKey fontKey)
        {
            _fontKey = fontKey;
            Init();
        }

        /// <summary>
        /// Get the font subset for the key, one instance per key.
        /// </summary>
        public static FontSubSet GetFontSubSet(FontKey fontKey)
        {
            lock (_cache)
            {
                FontSubSet fss;
                if (!_cache.TryGetValue(fontKey, out fss))
                {
                    fss = new FontSubSet(fontKey);
                    _cache.Add(fontKey, fss);
                }
                return fss;
            }
        }

        /// <summary>
        /// Drops the character maps, which is what <see cref="IsInvalid"/> tests.
        /// </summary>
        private void SetInvalid()
        {
            _cmap_1_0 = null;
            _cmap_3_1 = null;
            _cmap_ext = null;
        }

        /// <summary>
        /// Decodes a Macintosh name string; the value is the Mac script code (0 is Roman).
        /// </summary>
        private static string GetEncodingString(int encoding, byte[] bytes)
        {
            return Encoding.GetEncoding(10000 + encoding).GetString(bytes);
        }
        #endregion
    }
}
