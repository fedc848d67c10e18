using System;

namespace C1.Util
{
    /// <summary>
    /// A glyph of shaped text. The glyphs form a list in logical order; each one points back to
    /// its first code point, and its placement and advance are in font units.
    /// </summary>
    public class GlyphInfo
    {
        private int _savedGlyphAdvance, _savedXPlacement, _savedYPlacement;

        /// <summary>The glyph's first code point.</summary>
        public int CodePointIndex { get; internal set; }
        /// <summary>Code points after the first that the glyph also stands for.</summary>
        public byte ExtraCodePointCount { get; internal set; }
        public int LastCodePointIndex { get { return CodePointIndex + ExtraCodePointCount; } }
        public ushort GlyphIndex { get; internal set; }
        /// <summary>The resolved bidi embedding level; odd levels run right to left.</summary>
        public byte BidiLevel { get; internal set; }
        public GlyphFlags Flags { get; internal set; }
        public int GlyphAdvance { get; internal set; }
        /// <summary>The change of the advance made by positioning.</summary>
        public int GlyphAdvanceDelta { get; internal set; }
        public int XPlacement { get; internal set; }
        public int YPlacement { get; internal set; }
        public GlyphInfo NextGlyph { get; internal set; }
        public GlyphInfo PrevGlyph { get; internal set; }
        /// <summary>The base glyph a mark belongs to, or null.</summary>
        public GlyphInfo BaseGlyph { get; internal set; }
        /// <summary>The first glyph of the cursive chain the glyph is joined to.</summary>
        internal GlyphInfo FirstCursive { get; set; }
        /// <summary>For a mark on a ligature: the ligature glyph and the component it is on.</summary>
        internal ushort LigatureGlyphIndex { get; set; }
        internal byte LigatureComponentIndex { get; set; }
        /// <summary>The language system of the run the glyph starts.</summary>
        internal FontSubSet.LangSysTable LangSys { get; set; }

        public bool RightToLeft { get { return (BidiLevel & 1) != 0; } }
        public bool ClusterStart { get { return (Flags & GlyphFlags.ClusterStart) != 0; } }
        public bool GSubRunStart { get { return (Flags & GlyphFlags.GSubRunStart) != 0; } }
        public bool GPosRunStart { get { return (Flags & GlyphFlags.GPosRunStart) != 0; } }
        public bool BreakGPosContext { get { return (Flags & GlyphFlags.BreakGPosContext) != 0; } }
        public bool Vertical { get { return (Flags & GlyphFlags.Vertical) != 0; } }
        public bool Sideways { get { return (Flags & GlyphFlags.Sideways) != 0; } }
        public bool NoKerning { get { return (Flags & GlyphFlags.NoKerning) != 0; } }
        public bool IsTab { get { return (Flags & GlyphFlags.IsTab) != 0; } }
        public bool MarkClass { get { return (Flags & GlyphFlags.ClassMask) == GlyphFlags.MarkClass; } }

        /// <summary>
        /// Adds a positioning value. The advance grows along the line; right to left the glyph is
        /// drawn that much further too, as kerning does.
        /// </summary>
        internal void ApplyAdjustment(FontSubSet.ValueRecord value)
        {
            if (value == null)
                return;
            var advance = Vertical ? value.YAdvance : value.XAdvance;
            XPlacement += value.XPlacement;
            YPlacement += value.YPlacement;
            GlyphAdvance += advance;
            GlyphAdvanceDelta += advance;
            if (RightToLeft && !Vertical)
                XPlacement += advance;
        }

        /// <summary>
        /// Keeps the advance and placement that shaping found.
        /// </summary>
        internal void SaveGlyphPlacement()
        {
            _savedGlyphAdvance = GlyphAdvance;
            _savedXPlacement = XPlacement;
            _savedYPlacement = YPlacement;
        }
    }
}
