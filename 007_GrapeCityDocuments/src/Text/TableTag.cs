/*
 * Gives each font table a small integer, with 0 for unknown and 1 through 45 numbered without
 * gaps.
 */
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines font tables.
    /// </summary>
    internal enum TableTag
    {
        Unknown = 0,
        /// <summary>
        /// Tags 1 through 38 use ordinal order: upper-case tags first, then lower-case, each
        /// alphabetical. CFF and cvt are space-padded four-character tags in a font.
        /// </summary>
        BASE = 1,
        CBDT = 2,
        CBLC = 3,
        CFF = 4,
        CFF2 = 5,
        COLR = 6,
        CPAL = 7,
        EBDT = 8,
        EBLC = 9,
        EBSC = 10,
        GDEF = 11,
        GPOS = 12,
        GSUB = 13,
        JSTF = 14,
        LTSH = 15,
        MERG = 16,
        OS2 = 17,
        SVG = 18,
        VDMX = 19,
        VORG = 20,
        cmap = 21,
        cvt = 22,
        fpgm = 23,
        gasp = 24,
        glyf = 25,
        hdmx = 26,
        head = 27,
        hhea = 28,
        hmtx = 29,
        kern = 30,
        loca = 31,
        maxp = 32,
        name = 33,
        post = 34,
        prep = 35,
        sbix = 36,
        vhea = 37,
        vmtx = 38,
        /// <summary>
        /// Values 39 through 45 are not table-directory tags; each name joins a table name with a
        /// suffix.
        /// </summary>
        CpalDraw = 39,
        GlyfDraw = 40,
        EblcPpem = 41,
        KernSubs = 42,
        BaseSubs = 43,
        GdefSubs = 44,
        GposSubs = 45
    }
}
