/*
 * Holds the parsed tables of one OpenType/TrueType font, one property per table tag. It answers
 * lookups such as character-to-glyph mapping, advances, vertical origin, glyph names, palettes and
 * Unicode ranges, and it can write a subset font. Tables are filled by the owning Font's
 * LoadTables, which every call here makes under a lock on that Font and passes this instance to.
 * SetTable and IsLoaded translate between TableTag values and the properties, and UnloadTables
 * clears properties again. The three internal Serialize entry points build a tag list from
 * FontSubsetFlags, load those tables, and widen the glyph set with referenced glyphs. They then
 * call the private SerializeGlyphsAndChars, which writes table data after a reserved directory and
 * returns to fill in the header, the sorted directory and the head fix-ups.
 */
using GrapeCity.Documents.Text.OpenType;
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
using System;
using System.Collections.Generic;

using GrapeCity.Documents.Text;
using System.Text;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// One instance belongs to one Font, which is supplied at construction and serves as the lock
    /// object for every load. A null property means the table is not loaded, and IsLoaded, the
    /// writer and the query methods all test for that.
    /// </summary>
    internal class FontTables
    {
        /// <summary>
        /// The owning font; its PostScript, LongOffsets, glyph counts and metric fields steer both
        /// the writer and the fallbacks in the metric queries.
        /// </summary>
        private readonly Font _font;

        /// <summary>
        /// Only stores the font and reads no table, so every table property starts null until
        /// LoadTables or a Serialize method runs the loader.
        /// </summary>
        internal FontTables(Font font)
        {
            _font = font;
        }

        internal string[] GlyphNames { get; set; }


        /// <summary>
        /// Gets the <see cref="Font"/> object associated with this <see cref="FontTables"/>.
        /// </summary>
        public Font Font
        {
            get
            {
                return _font;
            }
        }
        
        
        /// <summary>
        /// Loads the specified tables from the font file or font stream.
        /// </summary>
        /// <param name="tags">Array of <see cref="TableTag"/> elements indicating the tables to load.</param>
        public unsafe void LoadTables(params TableTag[] tags)
        {
            // A null or empty tag array returns before the lock is taken, so no load is attempted.
            if (tags == null || tags.Length == 0)
                return;

            // Locking on the shared Font serializes loads from every FontTables of that font; the
            // Serialize methods take the same lock for their own loads.
            lock (_font)
            {
                // Nothing is reported back, so call IsLoaded afterwards to learn which requested
                // tables actually arrived.
                _font.LoadTables(this, null, tags);
            }
        }


        /// <summary>
        /// Unloads the specified tables.
        /// </summary>
        /// <param name="tags">Array of <see cref="TableTag"/> elements indicating the tables to unload.</param>
        /// <returns>true if at least one table was unloaded.</returns>
        public bool UnloadTables(params TableTag[] tags)
        {
            bool res = false;
            // Null or empty input returns false without touching any property.
            if (tags != null && tags.Length > 0)
            {
                for (int i = 0; i < tags.Length; i++)
                {
                    TableTag tag = tags[i];
                    // Only tags that IsLoaded reports as present set the result, so naming an
                    // already empty table leaves res unchanged.
                    if (IsLoaded(tag))
                    {
                        // Clearing works by passing null to SetTable. SetTable has cases for CBDT,
                        // EBDT and glyf but none for their partner tags CBLC, EBLC and loca, so
                        // those partners are cleared only through their primary tag.
                        SetTable(tag, null);
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Indicates whether the specified table is loaded into memory.
        /// </summary>
        /// <param name="tag">The <see cref="TableTag"/> value representing the table.</param>
        /// <returns>true if the table is loaded into memory.</returns>
        public bool IsLoaded(TableTag tag)
        {
            // Maps each tag to the property that stores it and reports whether that property is
            // non-null. Tags with no case fall to default and read as not loaded.
            switch (tag)
            {
                case TableTag.Unknown:
                    return false;

                case TableTag.BASE:
                    return Base != null;

                // CBDT and CBLC share one property, so either tag reports the same state; the
                // EBDT/EBLC pair below works the same way.
                case TableTag.CBDT:
                case TableTag.CBLC:
                    return Cbdt != null;

                case TableTag.CFF:
                    return Cff != null;

                case TableTag.CFF2:
                    return Cff2 != null;

                case TableTag.COLR:
                    return Colr != null;

                case TableTag.CPAL:
                    return Cpal != null;

                case TableTag.EBDT:
                case TableTag.EBLC:
                    return Ebdt != null;

                case TableTag.EBSC:
                    return Ebsc != null;

                case TableTag.GDEF:
                    return Gdef != null;

                case TableTag.GPOS:
                    return Gpos != null;

                case TableTag.GSUB:
                    return Gsub != null;

                case TableTag.JSTF:
                    return Jstf != null;

                case TableTag.LTSH:
                    return Ltsh != null;

                case TableTag.MERG:
                    return Merg != null;

                case TableTag.OS2:
                    return Os2 != null;

                case TableTag.SVG:
                    return Svg != null;

                case TableTag.VDMX:
                    return Vdmx != null;

                case TableTag.VORG:
                    return Vorg != null;

                case TableTag.cmap:
                    return Cmap != null;

                case TableTag.cvt:
                    return Cvt != null;

                case TableTag.fpgm:
                    return Fpgm != null;

                case TableTag.gasp:
                    return Gasp != null;

                case TableTag.glyf:
                    return Glyf != null;

                case TableTag.hdmx:
                    return Hdmx != null;

                case TableTag.head:
                    return Head != null;

                case TableTag.hhea:
                    return Hhea != null;

                case TableTag.hmtx:
                    return Hmtx != null;

                case TableTag.kern:
                    return Kern != null;

                case TableTag.loca:
                    // loca has no property of its own. It counts as loaded when either glyph table
                    // is present: Glyf, which the writer uses, or GlyfDraw, which the drawing
                    // queries use.
                    return Glyf != null || GlyfDraw != null;

                case TableTag.maxp:
                    return Maxp != null;

                case TableTag.name:
                    return Name != null;

                case TableTag.post:
                    return Post != null;

                case TableTag.prep:
                    return Prep != null;

                case TableTag.sbix:
                    return Sbix != null;

                case TableTag.vhea:
                    return Vhea != null;

                case TableTag.vmtx:
                    return Vmtx != null;

                // The Draw and Subs tags are properties separate from CPAL, glyf, kern, BASE, GDEF
                // and GPOS, so loading one form does not make the other report loaded.
                case TableTag.CpalDraw:
                    return CpalDraw != null;

                case TableTag.GlyfDraw:
                    return GlyfDraw != null;

                case TableTag.EblcPpem:
                    return EblcPpem != null;

                case TableTag.KernSubs:
                    return KernSubs != null;

                case TableTag.BaseSubs:
                    return BaseSubs != null;

                case TableTag.GdefSubs:
                    return GdefSubs != null;

                case TableTag.GposSubs:
                    return GposSubs != null;

                default:
                    return false;
            }
        }


        /// <summary>
        /// Casts table to the type of the property that matches tag and assigns it. A table of a
        /// different type throws InvalidCastException, and null clears the property. Tags with no
        /// case (Unknown, CBLC, EBLC, loca and any other) are silently ignored.
        /// </summary>
        internal void SetTable(TableTag tag, IFontTable table)
        {
            switch (tag)
            {
                case TableTag.BASE:
                    Base = (BaselineTable)table;
                    break;

                case TableTag.CBDT:
                    Cbdt = (EmbeddedBitmapDataTable)table;
                    break;

                case TableTag.CFF:
                    Cff = (CffTable)table;
                    break;

                case TableTag.CFF2:
                    Cff2 = (Cff2Table)table;
                    break;

                case TableTag.COLR:
                    Colr = (ColorTable)table;
                    break;

                case TableTag.CPAL:
                    // CPAL is stored here as a BinaryTable for the writer, while the palette
                    // queries read the separate CpalDraw property.
                    Cpal = (BinaryTable)table;
                    break;

                case TableTag.EBDT:
                    Ebdt = (EmbeddedBitmapDataTable)table;
                    break;

                case TableTag.EBSC:
                    Ebsc = (BinaryTable)table;
                    break;

                case TableTag.GDEF:
                    Gdef = (GdefTable)table;
                    break;

                case TableTag.GPOS:
                    Gpos = (GposTable)table;
                    break;

                case TableTag.GSUB:
                    Gsub = (GsubTable)table;
                    break;

                case TableTag.JSTF:
                    Jstf = (JustificationTable)table;
                    break;

                case TableTag.LTSH:
                    Ltsh = (LinearThresholdTable)table;
                    break;

                case TableTag.MERG:
                    Merg = (MergeTable)table;
                    break;

                case TableTag.OS2:
                    Os2 = (Os2Table)table;
                    break;

                case TableTag.SVG:
                    Svg = (ScalableVectorGraphicsTable)table;
                    break;

                case TableTag.VDMX:
                    Vdmx = (VerticalDeviceMetricsTable)table;
                    break;

                case TableTag.VORG:
                    Vorg = (VerticalOriginTable)table;
                    break;

                case TableTag.cmap:
                    Cmap = (CharacterMappingTable)table;
                    break;

                case TableTag.cvt:
                    Cvt = (CvtTable)table;
                    break;

                case TableTag.fpgm:
                    Fpgm = (BinaryTable)table;
                    break;

                case TableTag.gasp:
                    Gasp = (GaspTable)table;
                    break;

                case TableTag.glyf:
                    Glyf = (GlyphTable)table;
                    break;

                case TableTag.hdmx:
                    Hdmx = (HorizontalDeviceMetricsTable)table;
                    break;

                case TableTag.head:
                    Head = (HeaderTable)table;
                    break;

                case TableTag.hhea:
                    Hhea = (HorizontalHeaderTable)table;
                    break;

                case TableTag.hmtx:
                    Hmtx = (HorizontalMetricsTable)table;
                    break;

                case TableTag.kern:
                    Kern = (KerningTable)table;
                    break;

                case TableTag.maxp:
                    Maxp = (MaximumProfileTable)table;
                    break;

                case TableTag.name:
                    Name = (NamingTable)table;
                    break;

                case TableTag.post:
                    Post = (PostTable)table;
                    break;

                case TableTag.prep:
                    Prep = (BinaryTable)table;
                    break;

                case TableTag.sbix:
                    Sbix = (StandardBitmapGraphicsTable)table;
                    break;

                case TableTag.vhea:
                    Vhea = (VerticalHeaderTable)table;
                    break;

                case TableTag.vmtx:
                    Vmtx = (VerticalMetricsTable)table;
                    break;

                case TableTag.CpalDraw:
                    CpalDraw = (CpalDrawTable)table;
                    break;

                case TableTag.GlyfDraw:
                    GlyfDraw = (GlyphDrawTable)table;
                    break;

                case TableTag.EblcPpem:
                    EblcPpem = (EmbeddedBitmapPpemTable)table;
                    break;

                case TableTag.KernSubs:
                    // The Subs forms are what the subset writer emits. The plain kern, BASE, GDEF
                    // and GPOS properties, as well as GSUB and JSTF, are never written by
                    // SerializeGlyphsAndChars.
                    KernSubs = (BinaryTable)table;
                    break;

                case TableTag.BaseSubs:
                    BaseSubs = (BinaryTable)table;
                    break;

                case TableTag.GdefSubs:
                    GdefSubs = (BinaryTable)table;
                    break;

                case TableTag.GposSubs:
                    GposSubs = (BinaryTable)table;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Each property below stays null until SetTable or a direct assignment fills it. Nothing
        /// clears them except UnloadTables or another assignment, so tables persist across
        /// Serialize calls.
        /// </summary>
        internal BaselineTable Base { get; set; }

        internal EmbeddedBitmapDataTable Cbdt { get; set; }

        internal CffTable Cff { get; set; }

        internal Cff2Table Cff2 { get; set; }

        internal ColorTable Colr { get; set; }

        /// <summary>
        /// Written together with COLR only; GetPalettes and GetPaletteEntryLabels use CpalDraw
        /// instead.
        /// </summary>
        internal BinaryTable Cpal { get; set; }

        internal EmbeddedBitmapDataTable Ebdt { get; set; }

        internal BinaryTable Ebsc { get; set; }

        internal GdefTable Gdef { get; set; }

        internal GposTable Gpos { get; set; }

        internal GsubTable Gsub { get; set; }

        internal JustificationTable Jstf { get; set; }

        internal LinearThresholdTable Ltsh { get; set; }

        internal MergeTable Merg { get; set; }

        internal Os2Table Os2 { get; set; }

        internal ScalableVectorGraphicsTable Svg { get; set; }

        internal VerticalDeviceMetricsTable Vdmx { get; set; }

        internal VerticalOriginTable Vorg { get; set; }

        internal CharacterMappingTable Cmap { get; set; }

        internal CvtTable Cvt { get; set; }

        internal BinaryTable Fpgm { get; set; }

        internal GaspTable Gasp { get; set; }

        /// <summary>
        /// The table the writer subsets, also used for glyf component closure. For TrueType-outline
        /// fonts GetGlyphVertOriginY checks it ahead of GlyfDraw.
        /// </summary>
        internal GlyphTable Glyf { get; set; }

        internal HorizontalDeviceMetricsTable Hdmx { get; set; }

        internal HeaderTable Head { get; set; }

        internal HorizontalHeaderTable Hhea { get; set; }

        internal HorizontalMetricsTable Hmtx { get; set; }

        internal KerningTable Kern { get; set; }

        internal MaximumProfileTable Maxp { get; set; }

        internal NamingTable Name { get; set; }

        internal PostTable Post { get; set; }

        internal BinaryTable Prep { get; set; }

        internal StandardBitmapGraphicsTable Sbix { get; set; }

        internal VerticalHeaderTable Vhea { get; set; }

        internal VerticalMetricsTable Vmtx { get; set; }

        /// <summary>
        /// Backs GetPalettes and GetPaletteEntryLabels; its label state is updated lazily from the
        /// name table on first use.
        /// </summary>
        internal CpalDrawTable CpalDraw { get; set; }

        /// <summary>
        /// Consulted by GetGlyphVertOriginY only when Glyf is null; IsLoaded also counts it for the
        /// loca tag.
        /// </summary>
        internal GlyphDrawTable GlyfDraw { get; set; }

        internal EmbeddedBitmapPpemTable EblcPpem { get; set; }

        /// <summary>
        /// Only these Subs properties carry kerning and advanced positioning into a written subset.
        /// </summary>
        internal BinaryTable KernSubs { get; set; }

        internal BinaryTable BaseSubs { get; set; }

        internal BinaryTable GdefSubs { get; set; }

        internal BinaryTable GposSubs { get; set; }

        /// <summary>
        /// Writes a font holding the glyphs in glyphIDs. It loads a base tag set plus groups chosen
        /// by subsetFlags, widens the set with referenced glyphs, and writes with no character set,
        /// so any cmap is rebuilt from glyph IDs. Unlike SerializeChars, cmap and name are
        /// requested only with the CmapName flag, and a missing cmap, OS/2 or name does not stop
        /// the write.
        /// </summary>
        internal unsafe void SerializeGlyphs(FontWriter fw, HashSet<ushort> glyphIDs, FontSubsetFlags subsetFlags)
        {
            Font font = _font;

            // Both TrueType-outline tags (glyf, fpgm, prep, cvt, gasp) and PostScript-outline tags
            // (CFF, CFF2, VORG) are requested. The writer later keeps only the group that matches
            // font.PostScript.
            List<TableTag> neededTags = new List<TableTag>()
            {
                TableTag.head,
                TableTag.maxp,
                TableTag.hhea,
                TableTag.OS2,
                TableTag.hmtx,
                TableTag.post,
                TableTag.vhea,
                TableTag.vmtx,
                TableTag.CFF,
                TableTag.CFF2,
                TableTag.VORG,
                TableTag.fpgm,
                TableTag.prep,
                TableTag.cvt,
                TableTag.glyf,
                TableTag.gasp,
                TableTag.MERG,
                TableTag.CPAL,
                TableTag.COLR
            };

            // A clear flag only keeps its group out of this load request. The writer checks
            // properties, not flags, so a table already loaded by an earlier call is still
            // written.
            if ((subsetFlags & FontSubsetFlags.CmapName) != 0)
            {
                neededTags.Add(TableTag.cmap);
                neededTags.Add(TableTag.name);
            }

            if ((subsetFlags & FontSubsetFlags.Kerning) != 0)
            {
                // The Kerning flag adds the subset form KernSubs, not the kern table.
                neededTags.Add(TableTag.KernSubs);
            }

            if ((subsetFlags & FontSubsetFlags.BitmapGlyphs) != 0)
            {
                neededTags.Add(TableTag.EBDT);
                neededTags.Add(TableTag.EBSC);
                neededTags.Add(TableTag.CBDT);
                neededTags.Add(TableTag.sbix);
            }

            if ((subsetFlags & FontSubsetFlags.AdvancedPositioning) != 0)
            {
                // AdvancedPositioning loads the Subs forms of GDEF, GPOS and BASE; GSUB is not
                // requested by any flag.
                neededTags.Add(TableTag.GdefSubs);
                neededTags.Add(TableTag.GposSubs);
                neededTags.Add(TableTag.BaseSubs);
            }

            if ((subsetFlags & FontSubsetFlags.DeviceMetrics) != 0)
            {
                neededTags.Add(TableTag.hdmx);
                neededTags.Add(TableTag.VDMX);
                neededTags.Add(TableTag.LTSH);
            }

            if ((subsetFlags & FontSubsetFlags.Svg) != 0)
            {
                neededTags.Add(TableTag.SVG);
            }

            // This is the same Font lock that LoadTables uses, so table loading never overlaps
            // between threads sharing the font.
            lock (font)
            {
                font.LoadTables(this, null, neededTags.ToArray());
            }

            // A null set skips the closure and reaches the writer as null. A non-null set is
            // modified in place, so the caller sees .notdef and all referenced glyphs added.
            if (glyphIDs != null)
                AppendReferencedGlyphs(glyphIDs);

            // utf32Chars is null in this call, so cmap, if loaded, is serialized from glyphIDs.
            SerializeGlyphsAndChars(fw, glyphIDs, null);
        }

        /// <summary>
        /// Writes a font covering the code points in utf32Chars. It maps each one through cmap to a
        /// glyph, closes the glyph set over referenced glyphs, and passes both sets to the writer,
        /// so cmap is rebuilt from the characters. cmap and name are always requested on this path.
        /// </summary>
        internal unsafe void SerializeChars(FontWriter fw, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags)
        {
            Font font = _font;

            List<TableTag> neededTags = new List<TableTag>()
            {
                TableTag.head,
                TableTag.maxp,
                TableTag.hhea,
                TableTag.name,
                TableTag.OS2,
                TableTag.cmap,
                TableTag.hmtx,
                TableTag.post,
                TableTag.vhea,
                TableTag.vmtx,
                TableTag.CFF,
                TableTag.CFF2,
                TableTag.VORG,
                TableTag.fpgm,
                TableTag.prep,
                TableTag.cvt,
                TableTag.glyf,
                TableTag.gasp,
                TableTag.MERG,
                TableTag.CPAL,
                TableTag.COLR
            };
            
            
            // The flag groups below match those in SerializeGlyphs; the CmapName flag has no
            // effect here because cmap and name are already in the base list.
            if ((subsetFlags & FontSubsetFlags.Kerning) != 0)
            {
                neededTags.Add(TableTag.KernSubs);
            }

            if ((subsetFlags & FontSubsetFlags.BitmapGlyphs) != 0)
            {
                neededTags.Add(TableTag.EBDT);
                neededTags.Add(TableTag.EBSC);
                neededTags.Add(TableTag.CBDT);
                neededTags.Add(TableTag.sbix);
            }

            if ((subsetFlags & FontSubsetFlags.AdvancedPositioning) != 0)
            {
                neededTags.Add(TableTag.GdefSubs);
                neededTags.Add(TableTag.GposSubs);
                neededTags.Add(TableTag.BaseSubs);
            }

            if ((subsetFlags & FontSubsetFlags.DeviceMetrics) != 0)
            {
                neededTags.Add(TableTag.hdmx);
                neededTags.Add(TableTag.VDMX);
                neededTags.Add(TableTag.LTSH);
            }

            if ((subsetFlags & FontSubsetFlags.Svg) != 0)
            {
                neededTags.Add(TableTag.SVG);
            }

            lock (font)
            {
                font.LoadTables(this, null, neededTags.ToArray());
            }

            // Without cmap, OS/2 or name nothing is written, and this method returns without
            // touching fw.
            if (Cmap == null || Os2 == null || Name == null)
                return;

            HashSet<ushort> glyphIDs = null;

            // A null character set skips the mapping step, leaving glyphIDs null for the writer,
            // which then passes null to cmap and the glyph-based serializers.
            if (utf32Chars != null)
            {
                // Adds code point 0xFFFF to the caller's own set before mapping, so its mapped
                // glyph joins the subset and the code point also reaches the cmap writer.
                utf32Chars.Add(0xFFFF);
                glyphIDs = new HashSet<ushort>();
                foreach (var uc in utf32Chars)
                {
                    // Several code points can map to one glyph, and the HashSet keeps one entry.
                    // For example, if 'A', 'B' and 0xFFFF map to 36, 37 and 0, the set is {36, 37,
                    // 0}.
                    glyphIDs.Add(Cmap.Map(uc));
                }

                // The closure runs after mapping, so components, layers and duplicates of the
                // mapped glyphs are also kept.
                AppendReferencedGlyphs(glyphIDs);
            }

            // With utf32Chars non-null, the writer builds cmap from these characters rather than
            // from glyph IDs.
            SerializeGlyphsAndChars(fw, glyphIDs, utf32Chars);
        }

        /// <summary>
        /// Combines an explicit glyph set with a character set. Each code point is mapped and added
        /// to glyphIDs, the set is closed over referenced glyphs, and the writer runs with no
        /// character set, so cmap comes from the combined glyph IDs. Both sets are dereferenced
        /// without null checks and both are modified in place.
        /// </summary>
        internal unsafe void SerializeGlyphsAndChars(FontWriter fw, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags)
        {
            Font font = _font;

            List<TableTag> neededTags = new List<TableTag>()
            {
                TableTag.head,
                TableTag.maxp,
                TableTag.hhea,
                TableTag.name,
                TableTag.OS2,
                TableTag.cmap,
                TableTag.hmtx,
                TableTag.post,
                TableTag.vhea,
                TableTag.vmtx,
                TableTag.CFF,
                TableTag.CFF2,
                TableTag.VORG,
                TableTag.fpgm,
                TableTag.prep,
                TableTag.cvt,
                TableTag.glyf,
                TableTag.gasp,
                TableTag.MERG,
                TableTag.CPAL,
                TableTag.COLR
            };

            if ((subsetFlags & FontSubsetFlags.Kerning) != 0)
            {
                neededTags.Add(TableTag.KernSubs);
            }

            if ((subsetFlags & FontSubsetFlags.BitmapGlyphs) != 0)
            {
                neededTags.Add(TableTag.EBDT);
                neededTags.Add(TableTag.EBSC);
                neededTags.Add(TableTag.CBDT);
                neededTags.Add(TableTag.sbix);
            }

            if ((subsetFlags & FontSubsetFlags.AdvancedPositioning) != 0)
            {
                neededTags.Add(TableTag.GdefSubs);
                neededTags.Add(TableTag.GposSubs);
                neededTags.Add(TableTag.BaseSubs);
            }

            if ((subsetFlags & FontSubsetFlags.DeviceMetrics) != 0)
            {
                neededTags.Add(TableTag.hdmx);
                neededTags.Add(TableTag.VDMX);
                neededTags.Add(TableTag.LTSH);
            }

            if ((subsetFlags & FontSubsetFlags.Svg) != 0)
            {
                neededTags.Add(TableTag.SVG);
            }

            lock (font)
            {
                font.LoadTables(this, null, neededTags.ToArray());
            }

            // Same early exit as SerializeChars: with cmap, OS/2 or name missing, nothing is
            // written.
            if (Cmap == null || Os2 == null || Name == null)
                return;

            // As in SerializeChars, 0xFFFF is added to the caller's character set and its glyph to
            // glyphIDs.
            utf32Chars.Add(0xFFFF);

            foreach (var uc in utf32Chars)
            {
                glyphIDs.Add(Cmap.Map(uc));
            }

            AppendReferencedGlyphs(glyphIDs);
            // Unlike SerializeChars, this passes null for the characters, so the character set
            // only chose glyphs and cmap is serialized from glyphIDs.
            SerializeGlyphsAndChars(fw, glyphIDs, null);
        }

        /// <summary>
        /// Writes the subset in two passes. Table data goes first, past a directory area sized from
        /// a precomputed count. The method then seeks to the start and writes the header and the
        /// sorted directory with checksums, and finally patches head. tableCount must end equal to
        /// the number of records actually added to tables, because the directory loop reads exactly
        /// that many.
        /// </summary>
        private void SerializeGlyphsAndChars(FontWriter fw, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars)
        {
            Font font = _font;
            // Starts at 4 for head, hhea, maxp and hmtx, which are serialized below with no null
            // check and must be loaded. Each loaded optional table adds one entry, and paired
            // tables add two.
            int tableCount = 4;

            if (Name != null) tableCount++;
            if (Cmap != null) tableCount++;
            if (Os2 != null) tableCount++;
            if (Post != null) tableCount++;
            // COLR counts only when CPAL is also loaded, and the pair takes two entries.
            if (Colr != null && Cpal != null) tableCount += 2;
            if (Merg != null) tableCount++;
            if (Vhea != null) tableCount++;
            if (Vmtx != null) tableCount++;
            if (KernSubs != null) tableCount++;
            if (BaseSubs != null) tableCount++;
            if (GdefSubs != null) tableCount++;
            if (GposSubs != null) tableCount++;

            // Outline-specific tables are counted only for the font's own flavour, matching the
            // branch that serializes them below; loaded tables of the other flavour are left out.
            if (font.PostScript)
            {
                if (Vorg != null) tableCount++;
                if (Cff != null) tableCount++;
                if (Cff2 != null) tableCount++;
            }
            else
            {
                if (Hdmx != null) tableCount++;
                if (Vdmx != null) tableCount++;
                if (Ltsh != null) tableCount++;
                if (Fpgm != null) tableCount++;
                if (Prep != null) tableCount++;
                if (Cvt != null) tableCount++;
                if (Gasp != null) tableCount++;
                // glyf counts as two entries: glyf itself and its loca partner, which IsLoaded
                // also ties to Glyf.
                if (Glyf != null) tableCount += 2;
            }

            // EBDT and CBDT each count two entries, covering their EBLC and CBLC partners that
            // share the same property.
            if (Ebdt != null) tableCount += 2;
            if (Ebsc != null) tableCount++;
            if (Cbdt != null) tableCount += 2;
            if (Sbix != null) tableCount++;
            if (Svg != null) tableCount++;

            // Reserves the directory before any data is written: a 12-byte header (one ULONG and
            // four USHORTs, filled in at the end) plus 16 bytes per record. With 10 tables, table
            // data starts at byte 172.
            fw.NextPosition = tableCount * 16 + 12;

            // Each Serialize call receives this list to record the tag, offset and length of what
            // it wrote. The capacity is only the estimate, not a limit.
            List<TableRec> tables = new List<TableRec>(tableCount);

            // The order of these calls sets the physical order of the table data. The directory is
            // sorted separately later, so reordering the calls moves data but leaves directory
            // order unchanged.
            Head.Serialize(fw, tables);
            Hhea.Serialize(fw, tables);
            Maxp.Serialize(fw, tables);
            Os2?.Serialize(fw, tables);
            Name?.Serialize(fw, tables);
            // hmtx receives the font's full glyph count and its long-metric count, not the size of
            // the glyph set.
            Hmtx.Serialize(fw, tables, font.NumGlyphs, font.NumberOfHMetrics);

            // A character set makes cmap cover those code points. Otherwise cmap is built from the
            // glyph set, which is null when SerializeGlyphs received null.
            if (utf32Chars != null)
            {
                Cmap?.Serialize(fw, tables, utf32Chars);
            }
            else
            {
                Cmap?.Serialize(fw, tables, glyphIDs);
            }

            Post?.Serialize(fw, tables);

            if (Colr != null && Cpal != null)
            {
                // When COLR reports false, CPAL is not written and both reserved entries leave the
                // count, so tableCount keeps matching the records in tables.
                if (Colr.Serialize(fw, tables, glyphIDs))
                {
                    Cpal.Serialize(fw, tables);
                }
                else
                {
                    tableCount -= 2;
                }
            }

            Merg?.Serialize(fw, tables);
            Vhea?.Serialize(fw, tables);
            // vmtx likewise receives the full glyph count and the font's long vertical metric
            // count.
            Vmtx?.Serialize(fw, tables, font.NumGlyphs, font.NumOfLongVMetrics);
            KernSubs?.Serialize(fw, tables);
            BaseSubs?.Serialize(fw, tables);
            GdefSubs?.Serialize(fw, tables);
            GposSubs?.Serialize(fw, tables);

            // Starts from the font's loca format. Glyf.Serialize can change it through ref, and
            // any change is patched into head during the directory loop.
            bool loca32Bit = font.LongOffsets;

            // This is the same flavour split as in the count above; the two must stay in step, or
            // the reserved directory and the record count disagree.
            if (font.PostScript)
            {
                Vorg?.Serialize(fw, tables, glyphIDs);
                Cff?.Serialize(fw, tables, glyphIDs);
                Cff2?.Serialize(fw, tables, glyphIDs);
            }
            else
            {
                Hdmx?.Serialize(fw, tables, font.NumGlyphs);
                Vdmx?.Serialize(fw, tables);
                Ltsh?.Serialize(fw, tables);
                Fpgm?.Serialize(fw, tables);
                Prep?.Serialize(fw, tables);
                Cvt?.Serialize(fw, tables);
                Gasp?.Serialize(fw, tables);
                Glyf?.Serialize(fw, tables, glyphIDs, ref loca32Bit);
            }
            // Ebdt, Cbdt and Svg can return false, and the count then drops by the entries
            // reserved for each (two, two and one). EBSC and sbix are written whenever loaded,
            // with no adjustment.
            if (Ebdt != null && !Ebdt.Serialize(fw, tables, glyphIDs))
            {
                tableCount -= 2;
            }
            Ebsc?.Serialize(fw, tables);

            if (Cbdt != null && !Cbdt.Serialize(fw, tables, glyphIDs))
            {
                tableCount -= 2;
            }

            Sbix?.Serialize(fw, tables, glyphIDs, font.NumGlyphs);

            if (Svg != null && !Svg.Serialize(fw, tables, glyphIDs))
            {
                tableCount--;
            }

            // Seeks back to the stream start to fill the reserved header and directory; table data
            // written above stays in place.
            fw.NextPosition = 0;

            // The sfnt version value written here differs between PostScript-outline and
            // TrueType-outline fonts.
            if (font.PostScript)
            {
                fw.WriteULONG(0x4F54544F);
            }
            else
            {
                fw.WriteULONG(0x00010000);
            }

            // This is the final count, after entries for optional tables that wrote nothing were
            // subtracted.
            fw.WriteInt_USHORT(tableCount);

            // These are the directory's binary-search fields: len = 16 × 2^log2 and rangeShift =
            // 16 × tableCount − len. If Log2Entries gives 3 for 10 tables, len is 128 and
            // rangeShift is 160 − 128 = 32.
            int log2 = Const.Log2Entries[tableCount];
            int len = (1 << log2) * 16;
            int rangeShift = tableCount * 16 - len;

            fw.WriteInt_USHORT(len);
            fw.WriteInt_USHORT(log2);
            fw.WriteInt_USHORT(rangeShift);

            // Records where head was written so that its checksum adjustment can be stored once
            // the directory is complete.
            int headOffset = 0;

            // Sorting uses TableRec's own comparison; only the directory order changes, not where
            // the data sits.
            tables.Sort();

            for (int i = 0; i < tableCount; i++)
            {
                TableRec t = tables[i];
                // The head fix-up happens before the head record's checksum is computed below, so
                // that checksum covers the patched loca-format field.
                if (t.Tag == TableTag.head)
                {
                    headOffset = t.Offset;
                    if (Head.LongOffsets != loca32Bit)
                    {
                        int curPos = fw.NextPosition;
                        // Byte 50 of head holds the loca offset format. It is rewritten as 1 for
                        // 32-bit offsets or 0 for 16-bit offsets, and the directory write position
                        // is then restored.
                        fw.NextPosition = headOffset + 50;
                        fw.WriteInt_SHORT(loca32Bit ? 1 : 0);
                        fw.NextPosition = curPos;
                    }
                }

                // Each 16-byte record holds the tag value, the checksum over the table bytes as
                // they now stand, the offset and the length, which fills the space reserved
                // earlier.
                fw.WriteULONG(TU.TableTagToValue(t.Tag));
                fw.WriteULONG(fw.CalcChecksum(t.Offset, t.Length));
                fw.WriteLONG(t.Offset);
                fw.WriteLONG(t.Length);
            }

            // This is the last write, made after every other byte is final. The checksum of the
            // whole stream is folded into head at offset 8 as the file checksum adjustment, and
            // any later write to the stream would make it stale.
            fw.NextPosition = headOffset + 8;
            fw.WriteULONG(0xB1B0AFBA - fw.CalcChecksum(0, fw.StreamLength));
        }

        /// <summary>
        /// Adds, in place, the glyphs that kept glyphs depend on, so that anything a kept glyph
        /// draws through is written too. Each step looks only at tables that are loaded.
        /// </summary>
        private void AppendReferencedGlyphs(HashSet<ushort> glyphIDs)
        {
            // Add .notdef glyph
            glyphIDs.Add(0);

            if (Colr != null)
            {
                // A loaded COLR table also forces glyph 1 into the set before the layer glyphs are
                // added.
                glyphIDs.Add(1);
                Colr.AppendLayerGlyphIDs(glyphIDs);
            }

            if (Ebdt != null)
            {
                Ebdt.AppendComponentGlyphIDs(glyphIDs);
            }

            if (Cbdt != null)
            {
                Cbdt.AppendComponentGlyphIDs(glyphIDs);
            }

            if (Sbix != null)
            {
                Sbix.AppendDupeGlyphIDs(glyphIDs);
            }

            // Glyf runs last, so any composites among the glyphs added by the color, bitmap and
            // sbix steps are already in the set when glyf components are collected.
            if (Glyf != null)
            {
                Glyf.AppendComponentGlyphIDs(glyphIDs);
            }
        }

        #region interface

        /// <summary>
        /// Maps a Unicode code point to a glyph index of the glyph used to draw it.
        /// </summary>
        /// <param name="unicodeChar">The Unicode code point to map.</param>
        /// <returns>A glyph index.</returns>
        public ushort MapChar(int unicodeChar)
        {
            // cmap must be loaded, because Cmap is dereferenced without a null check.
            return Cmap.Map(unicodeChar);
        }

        /// <summary>
        /// Maps a set of Unicode code points to a set of glyph indices.
        /// </summary>
        /// <param name="unicodeChars">The set of Unicode code points to map.</param>
        /// <param name="mappedChars">The set for the resulting glyph indices.</param>
        public void TryMapChars(HashSet<int> unicodeChars, HashSet<int> mappedChars)
        {
            // Also needs cmap. Results go into the caller's mappedChars through TryMapSet, and
            // nothing is returned.
            Cmap.TryMapSet(unicodeChars, mappedChars);
        }

        /// <summary>
        /// Gets a set of Unicode code points in a font.
        /// </summary>
        /// <returns>A set of Unicode code points in a font.</returns>
        public HashSet<int> GetUnicodeChars()
        {
            // Each call builds a new set, so callers may change it freely; cmap must be loaded.
            HashSet<int> unicodeChars = new HashSet<int>();
            Cmap.AddUnicodeChars(unicodeChars);
            return unicodeChars;
        }

        /// <summary>
        /// Returns an array of glyph indices of the extender glyphs defined for the specified script.
        /// </summary>
        /// <param name="scriptTag">The script for which to retrieve extender glyphs.</param>
        /// <returns>An array of glyph indices. null if there in no <see cref="JustificationTable"/> in the font, or if the specified script is not found in the font.</returns>
        public ushort[] GetExtenderGlyphs(ScriptTag scriptTag)
        {
            // Searches linearly, and the first JstfScript with a matching tag wins. Its
            // ExtenderGlyphs array reference is returned directly, even when it is null.
            if (Jstf != null)
            {
                foreach (var jstfScript in Jstf.JstfScripts)
                {
                    if (jstfScript.ScriptTag == scriptTag)
                    {
                        return jstfScript.ExtenderGlyphs;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the Y-coordinate of the glyph used for vertical origin.
        /// </summary>
        /// <param name="glyphIndex">The glyph index.</param>
        /// <returns>The Y-coordinate of the glyph in design units.</returns>
        public short GetGlyphVertOriginY(int glyphIndex)
        {
            // Tries its sources in order. For TrueType outlines with vmtx it uses the glyph top
            // plus the top side bearing, and for PostScript fonts it uses VORG. Next it tries the
            // vmtx advance height less the descender, and last a value derived from the em size
            // and line height.
            if (!_font.PostScript)
            {
                if (Vmtx != null)
                {
                    if (Glyf != null)
                    {
                        var glyph = Glyf.Glyphs[glyphIndex];
                        // A null glyph entry falls through to the vmtx-based fallback below
                        // instead of returning.
                        if (glyph != null)
                        {
                            // Adds the top of the glyph's bounding box to its vertical top side
                            // bearing, then casts to short; for example, YMax 700 with a bearing
                            // of 80 gives 780.
                            return (short)(glyph.YMax + Vmtx.GetTopSideBearing(glyphIndex));
                        }
                    }
                    else if (GlyfDraw != null)
                    {
                        var glyph = GlyfDraw.Glyphs[glyphIndex];
                        if (glyph != null)
                        {
                            return (short)(glyph.YMax + Vmtx.GetTopSideBearing(glyphIndex));
                        }
                    }
                }
            }
            else if (Vorg != null)
            {
                // Only PostScript-outline fonts reach VORG. Without VORG, they use the vmtx and
                // em-size fallbacks below.
                return Vorg.GetVertOriginY(glyphIndex);
            }

            // Reached by TrueType fonts with no usable glyph entry or outline table, and by
            // PostScript fonts without VORG. The result is the advance height minus the horizontal
            // descender.
            if (Vmtx != null)
            {
                return (short)(Vmtx.GetAdvanceHeight(glyphIndex) - _font.HorizontalDescender);
            }

            // The last fallback pads the em size by half the amount the horizontal line height
            // exceeds it. With UnitsPerEm 1000, HorizontalHeight 1200 and HorizontalDescender
            // −200, the result is 1000 + 100 − (−200) = 1300. A height at or below the em adds
            // nothing, and an odd excess loses its last unit to integer division.
            int vertAdvance = _font.UnitsPerEm;
            int vertDiff = _font.HorizontalHeight - vertAdvance;
            if (vertDiff > 0)
            {
                vertAdvance += vertDiff / 2;
            }
            return (short)(vertAdvance - _font.HorizontalDescender);
        }

        /// <summary>
        /// Gets the horizontal advance width of a glyph.
        /// </summary>
        /// <param name="glyphIndex">The glyph index.</param>
        /// <returns>The horizontal advance width of the glyph in design units.</returns>
        public ushort GetGlyphWidth(int glyphIndex)
        {
            // hmtx must be loaded, because Hmtx is dereferenced without a null check.
            return Hmtx.GetAdvanceWidth(glyphIndex);
        }

        /// <summary>
        /// Gets the vertical advance width of a glyph.
        /// </summary>
        /// <param name="glyphIndex">The glyph index.</param>
        /// <returns>The vertical advance width of the glyph in design units.</returns>
        public ushort GetGlyphHeight(int glyphIndex)
        {
            // Without vmtx, every glyph gets the em size as its vertical advance, the same value
            // the origin fallback starts from.
            if (Vmtx == null)
            {
                return (ushort)_font.UnitsPerEm;
            }
            return Vmtx.GetAdvanceHeight(glyphIndex);
        }

        /// <summary>
        /// Gets the name of a glyph.
        /// </summary>
        /// <param name="glyphIndex">The glyph index.</param>
        /// <returns>The name of the glyph, or ".notdef" if the glyph does not have a name.</returns>
        public string GetGlyphName(int glyphIndex)
        {
            // Falls back to .notdef both when post is not loaded and when post returns null for
            // the index.
            return Post?.GetGlyphName(glyphIndex) ?? ".notdef";
        }

        /// <summary>
        /// Tries to get the index of a glyph from its name.
        /// </summary>
        /// <param name="glyphName">The name of the glyph to search for.</param>
        /// <param name="glyphIndex">The index of the glyph.</param>
        /// <returns>true if the glyph was found; otherwise, false.</returns>
        public bool TryGetGlyphIndex(string glyphName, out ushort glyphIndex)
        {
            // glyphIndex is 0 when no table names the glyph: post, or the CFF charset of a
            // PostScript-flavoured font, whose post table names none.
            glyphIndex = 0;
            if (Post != null && Post.TryGetGlyphIndex(glyphName, out glyphIndex))
                return true;

            // Only the CFF table's names are searched here; CFF2 is not consulted.
            return Cff != null && Cff.TryGetGID(glyphName, out glyphIndex);
        }

        /// <summary>
        /// Returns an array of strings describing the palettes in the <see cref="CpalDrawTable"/> table in the font for use in e.g. the user interface.
        /// </summary>
        /// <returns>An array of strings describing the palettes.</returns>
        public string[] GetPaletteEntryLabels()
        {
            // Reads the property once into a local, so the whole call works on a single table
            // instance.
            var cpalTable = CpalDraw;
            if (cpalTable == null)
                return null;

            // Labels are filled from the name table lazily, on the first request. Without a loaded
            // name table they are returned as they stand, and the update is attempted again on a
            // later call while LabelsUpdated stays false.
            if (!cpalTable.LabelsUpdated && Name != null)
            {
                cpalTable.UpdateLabels(Name);
            }

            return cpalTable.EntryLabels;
        }

        /// <summary>
        /// Gets the palettes in the <see cref="CpalDrawTable"/> table in the font.
        /// </summary>
        /// <returns>An array of <see cref="CpalPalette"/> objects.</returns>
        public CpalPalette[] GetPalettes()
        {
            var cpalTable = CpalDraw;
            if (cpalTable == null)
                return null;

            // This is the same lazy label update as in GetPaletteEntryLabels, so whichever of the
            // two methods runs first triggers it.
            if (Name != null && !cpalTable.LabelsUpdated)
            {
                cpalTable.UpdateLabels(Name);
            }

            return cpalTable.Palettes;
        }

        /// <summary>
        /// Returns a string describing the unicode ranges in this font.
        /// </summary>
        /// <returns>A string describing the unicode ranges in this font.</returns>
        public string GetUnicodeRanges()
        {
            // A missing OS/2 table yields an empty string rather than null, unlike the palette
            // methods.
            var os2Table = Os2;
            if (os2Table == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            #region unicode ranges
            // Each test checks one bit index of the OS/2 Unicode range field, from 0x00 up to 0x7A
            // in ascending order, and appends that bit's block names. For example, bits 0 and 1
            // set give "Basic Latin, Latin-1 Supplement".
            if (os2Table.TestUnicodeRange(0x00))
                ab("Basic Latin");
            if (os2Table.TestUnicodeRange(0x01))
                ab("Latin-1 Supplement");
            if (os2Table.TestUnicodeRange(0x02))
                ab("Latin Extended-A");
            if (os2Table.TestUnicodeRange(0x03))
                ab("Latin Extended-B");
            if (os2Table.TestUnicodeRange(0x04))
                ab("IPA Extensions, Phonetic Extensions, Phonetic Extensions Supplement");
            if (os2Table.TestUnicodeRange(0x05))
                ab("Spacing Modifier Letters, Modifier Tone Letters");
            if (os2Table.TestUnicodeRange(0x06))
                ab("Combining Diacritical Marks, Combining Diacritical Marks Supplement");
            if (os2Table.TestUnicodeRange(0x07))
                ab("Greek And Coptic");
            if (os2Table.TestUnicodeRange(0x08))
                ab("Coptic");
            if (os2Table.TestUnicodeRange(0x09))
                ab("Cyrillic, Cyrillic Supplement, Cyrillic Extended-A, Cyrillic Extended-B");
            if (os2Table.TestUnicodeRange(0x0A))
                ab("Armenian");
            if (os2Table.TestUnicodeRange(0x0B))
                ab("Hebrew");
            if (os2Table.TestUnicodeRange(0x0C))
                ab("Vai");
            if (os2Table.TestUnicodeRange(0x0D))
                ab("Arabic, Arabic Supplement");
            if (os2Table.TestUnicodeRange(0x0E))
                ab("NKo");
            if (os2Table.TestUnicodeRange(0x0F))
                ab("Devanagari");
            if (os2Table.TestUnicodeRange(0x10))
                ab("Bengali");
            if (os2Table.TestUnicodeRange(0x11))
                ab("Gurmukhi");
            if (os2Table.TestUnicodeRange(0x12))
                ab("Gujarati");
            if (os2Table.TestUnicodeRange(0x13))
                ab("Oriya");
            if (os2Table.TestUnicodeRange(0x14))
                ab("Tamil");
            if (os2Table.TestUnicodeRange(0x15))
                ab("Telugu");
            if (os2Table.TestUnicodeRange(0x16))
                ab("Kannada");
            if (os2Table.TestUnicodeRange(0x17))
                ab("Malayalam");
            if (os2Table.TestUnicodeRange(0x18))
                ab("Thai");
            if (os2Table.TestUnicodeRange(0x19))
                ab("Lao");
            if (os2Table.TestUnicodeRange(0x1A))
                ab("Georgian, Georgian Supplement");
            if (os2Table.TestUnicodeRange(0x1B))
                ab("Balinese");
            if (os2Table.TestUnicodeRange(0x1C))
                ab("Hangul Jamo");
            if (os2Table.TestUnicodeRange(0x1D))
                ab("Latin Extended Additional, Latin Extended-C, Latin Extended-D");
            if (os2Table.TestUnicodeRange(0x1E))
                ab("Greek Extended");
            if (os2Table.TestUnicodeRange(0x1F))
                ab("General Punctuation, Supplemental Punctuation");
            if (os2Table.TestUnicodeRange(0x20))
                ab("Superscripts And Subscripts");
            if (os2Table.TestUnicodeRange(0x21))
                ab("Currency Symbols");
            if (os2Table.TestUnicodeRange(0x22))
                ab("Combining Diacritical Marks For Symbols");
            if (os2Table.TestUnicodeRange(0x23))
                ab("Letterlike Symbols");
            if (os2Table.TestUnicodeRange(0x24))
                ab("Number Forms");
            if (os2Table.TestUnicodeRange(0x25))
                ab("Arrows, Supplemental Arrows-A, Supplemental Arrows-B, Miscellaneous Symbols and Arrows");
            if (os2Table.TestUnicodeRange(0x26))
                ab("Mathematical Operators, Supplemental Mathematical Operators, Miscellaneous Mathematical Symbols-A, Miscellaneous Mathematical Symbols-B");
            if (os2Table.TestUnicodeRange(0x27))
                ab("Miscellaneous Technical");
            if (os2Table.TestUnicodeRange(0x28))
                ab("Control Pictures");
            if (os2Table.TestUnicodeRange(0x29))
                ab("Optical Character Recognition");
            if (os2Table.TestUnicodeRange(0x2A))
                ab("Enclosed Alphanumerics");
            if (os2Table.TestUnicodeRange(0x2B))
                ab("Box Drawing");
            if (os2Table.TestUnicodeRange(0x2C))
                ab("Block Elements");
            if (os2Table.TestUnicodeRange(0x2D))
                ab("Geometric Shapes");
            if (os2Table.TestUnicodeRange(0x2E))
                ab("Miscellaneous Symbols");
            if (os2Table.TestUnicodeRange(0x2F))
                ab("Dingbats");
            if (os2Table.TestUnicodeRange(0x30))
                ab("CJK Symbols And Punctuation");
            if (os2Table.TestUnicodeRange(0x31))
                ab("Hiragana");
            if (os2Table.TestUnicodeRange(0x32))
                ab("Katakana, Katakana Phonetic Extensions");
            if (os2Table.TestUnicodeRange(0x33))
                ab("Bopomofo, Bopomofo Extended");
            if (os2Table.TestUnicodeRange(0x34))
                ab("Hangul Compatibility Jamo");
            if (os2Table.TestUnicodeRange(0x35))
                ab("Phags-pa");
            if (os2Table.TestUnicodeRange(0x36))
                ab("Enclosed CJK Letters And Months");
            if (os2Table.TestUnicodeRange(0x37))
                ab("CJK Compatibility");
            if (os2Table.TestUnicodeRange(0x38))
                ab("Hangul Syllables");
            if (os2Table.TestUnicodeRange(0x39))
                ab("Non-Plane 0");
            if (os2Table.TestUnicodeRange(0x3A))
                ab("Phoenician");
            if (os2Table.TestUnicodeRange(0x3B))
                ab("CJK Unified Ideographs, CJK Radicals Supplement, Kangxi Radicals, Ideographic Description Characters, CJK Unified Ideographs Extension A, CJK Unified Ideographs Extension B, Kanbun");
            if (os2Table.TestUnicodeRange(0x3C))
                ab("Private Use Area (plane 0)");
            if (os2Table.TestUnicodeRange(0x3D))
                ab("CJK Strokes, CJK Compatibility Ideographs, CJK Compatibility Ideographs Supplement");
            if (os2Table.TestUnicodeRange(0x3E))
                ab("Alphabetic Presentation Forms");
            if (os2Table.TestUnicodeRange(0x3F))
                ab("Arabic Presentation Forms-A");
            if (os2Table.TestUnicodeRange(0x40))
                ab("Combining Half Marks");
            if (os2Table.TestUnicodeRange(0x41))
                ab("Vertical Forms, CJK Compatibility Forms");
            if (os2Table.TestUnicodeRange(0x42))
                ab("Small Form Variants");
            if (os2Table.TestUnicodeRange(0x43))
                ab("Arabic Presentation Forms-B");
            if (os2Table.TestUnicodeRange(0x44))
                ab("Halfwidth And Fullwidth Forms");
            if (os2Table.TestUnicodeRange(0x45))
                ab("Specials");
            if (os2Table.TestUnicodeRange(0x46))
                ab("Tibetan");
            if (os2Table.TestUnicodeRange(0x47))
                ab("Syriac");
            if (os2Table.TestUnicodeRange(0x48))
                ab("Thaana");
            if (os2Table.TestUnicodeRange(0x49))
                ab("Sinhala");
            if (os2Table.TestUnicodeRange(0x4A))
                ab("Myanmar");
            if (os2Table.TestUnicodeRange(0x4B))
                ab("Ethiopic, Ethiopic Supplement, Ethiopic Extended");
            if (os2Table.TestUnicodeRange(0x4C))
                ab("Cherokee");
            if (os2Table.TestUnicodeRange(0x4D))
                ab("Unified Canadian Aboriginal Syllabics");
            if (os2Table.TestUnicodeRange(0x4E))
                ab("Ogham");
            if (os2Table.TestUnicodeRange(0x4F))
                ab("Runic");
            if (os2Table.TestUnicodeRange(0x50))
                ab("Khmer, Khmer Symbols");
            if (os2Table.TestUnicodeRange(0x51))
                ab("Mongolian");
            if (os2Table.TestUnicodeRange(0x52))
                ab("Braille Patterns");
            if (os2Table.TestUnicodeRange(0x53))
                ab("Yi Syllables, Yi Radicals");
            if (os2Table.TestUnicodeRange(0x54))
                ab("Tagalog, Hanunoo, Buhid, Tagbanwa");
            if (os2Table.TestUnicodeRange(0x55))
                ab("Old Italic");
            if (os2Table.TestUnicodeRange(0x56))
                ab("Gothic");
            if (os2Table.TestUnicodeRange(0x57))
                ab("Deseret");
            if (os2Table.TestUnicodeRange(0x58))
                ab("Byzantine Musical Symbols, Musical Symbols, Ancient Greek Musical Notation");
            if (os2Table.TestUnicodeRange(0x59))
                ab("Mathematical Alphanumeric Symbols");
            if (os2Table.TestUnicodeRange(0x5A))
                ab("Private Use (plane 15), Private Use (plane 16)");
            if (os2Table.TestUnicodeRange(0x5B))
                ab("Variation Selectors, Variation Selectors Supplement");
            if (os2Table.TestUnicodeRange(0x5C))
                ab("Tags");
            if (os2Table.TestUnicodeRange(0x5D))
                ab("Limbu");
            if (os2Table.TestUnicodeRange(0x5E))
                ab("Tai Le");
            if (os2Table.TestUnicodeRange(0x5F))
                ab("New Tai Lue");
            if (os2Table.TestUnicodeRange(0x60))
                ab("Buginese");
            if (os2Table.TestUnicodeRange(0x61))
                ab("Glagolitic");
            if (os2Table.TestUnicodeRange(0x62))
                ab("Tifinagh");
            if (os2Table.TestUnicodeRange(0x63))
                ab("Yijing Hexagram Symbols");
            if (os2Table.TestUnicodeRange(0x64))
                ab("Syloti Nagri");
            if (os2Table.TestUnicodeRange(0x65))
                ab("Linear B Syllabary, Linear B Ideograms, Aegean Numbers");
            if (os2Table.TestUnicodeRange(0x66))
                ab("Ancient Greek Numbers");
            if (os2Table.TestUnicodeRange(0x67))
                ab("Ugaritic");
            if (os2Table.TestUnicodeRange(0x68))
                ab("Old Persian");
            if (os2Table.TestUnicodeRange(0x69))
                ab("Shavian");
            if (os2Table.TestUnicodeRange(0x6A))
                ab("Osmanya");
            if (os2Table.TestUnicodeRange(0x6B))
                ab("Cypriot Syllabary");
            if (os2Table.TestUnicodeRange(0x6C))
                ab("Kharoshthi");
            if (os2Table.TestUnicodeRange(0x6D))
                ab("Tai Xuan Jing Symbols");
            if (os2Table.TestUnicodeRange(0x6E))
                ab("Cuneiform, Cuneiform Numbers and Punctuation");
            if (os2Table.TestUnicodeRange(0x6F))
                ab("Counting Rod Numerals");
            if (os2Table.TestUnicodeRange(0x70))
                ab("Sundanese");
            if (os2Table.TestUnicodeRange(0x71))
                ab("Lepcha");
            if (os2Table.TestUnicodeRange(0x72))
                ab("Ol Chiki");
            if (os2Table.TestUnicodeRange(0x73))
                ab("Saurashtra");
            if (os2Table.TestUnicodeRange(0x74))
                ab("Kayah Li");
            if (os2Table.TestUnicodeRange(0x75))
                ab("Rejang");
            if (os2Table.TestUnicodeRange(0x76))
                ab("Cham");
            if (os2Table.TestUnicodeRange(0x77))
                ab("Ancient Symbols");
            if (os2Table.TestUnicodeRange(0x78))
                ab("Phaistos Disc");
            if (os2Table.TestUnicodeRange(0x79))
                ab("Carian, Lycian, Lydian");
            if (os2Table.TestUnicodeRange(0x7A))
                ab("Domino Tiles, Mahjong Tiles");
            #endregion

            // Several range names contain commas of their own, so the result cannot be split back
            // into one entry per bit by splitting on commas.
            return sb.ToString();

            // A local function that captures sb and writes the separator only before the second
            // and later names, so the result never starts with a comma.
            void ab(string rangeName)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(rangeName);
            }
        }

        #endregion
    }
}
