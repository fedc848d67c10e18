/*
 * Positions glyphs for attachment and contextual positioning lookups, then compares fonts and
 * exposes font metrics and factory shortcuts. Each Apply method receives the current GlyphInfo of
 * a doubly linked glyph list and a GPosLookup. It tries the lookup's subtables in order until one
 * applies, rewrites XPlacement, YPlacement and GlyphAdvance in place, and returns the glyph where
 * the caller should continue. Mark attachments pass the final offset math to AlignAnchorPoints or
 * AlignAnchorPointsMarkToMark. The contextual methods first find a matching glyph sequence, then
 * re-enter ApplyGPosLookup with nested lookups taken from _gposLookups. GetAlternativeFont and
 * GetFontDifference score candidate fonts from GetDiffPanoseIndex, text coverage and family class,
 * and GetAlternativeFont keeps the lowest score.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace C1.Util
{
    /// <summary>
    /// Get a subset of TrueType font.
    /// </summary>
    public partial class FontSubSet
    {
        #region Script

        /// <summary>
        /// Joins the current glyph to the nearest earlier glyph that passes CheckLookupFlags,
        /// moving the current entry anchor onto that glyph's exit anchor. The entry anchor comes
        /// from the first cursive subtable that covers the current glyph with a non-null entry.
        /// That same subtable's exit anchor is preferred, and otherwise every cursive subtable is
        /// searched. In every case it returns the glyph that followed the current one on entry, so
        /// the caller advances by one glyph whether or not anything moved.
        /// </summary>
        private GlyphInfo ApplyCursiveAttachment(
    GlyphInfo gi,
    GPosLookup lookup)
        {
            // giCurrent holds the glyph being positioned, because gi is reused below to walk
            // backwards.
            GlyphInfo giCurrent = gi;
            // Captured before any walking, so every return hands back the successor of the
            // original glyph.
            GlyphInfo giNext = gi.NextGlyph;
            // Arabic glyph - find corresponding feature
            for (int i = 0; i < lookup.Positionings.Count; i++)
            {
                // The as-cast yields null for subtables of other types in the same lookup, and
                // those are skipped.
                CursiveAttachmentPositioningFormat1 posTable
                    = lookup.Positionings[i] as CursiveAttachmentPositioningFormat1;
                if (posTable == null)
                    continue;
                // try to apply positioning to the next Arabic glyph
                int index = posTable.Coverage.IndexOf(giCurrent.GlyphIndex);
                if (index < 0)
                    continue;
                // lookup entry anchor
                AnchorTable entryAnchor = posTable.EntryAnchors[index];
                // A covered glyph without an entry anchor cannot attach, so the next subtable gets
                // its chance.
                if (entryAnchor == null)
                    continue;
                // previous glyph
                AnchorTable exitAnchor = null;
                // Steps back over glyphs rejected by CheckLookupFlags. BreakGPosContext is tested
                // before each step, starting with the current glyph itself, so a flagged glyph
                // ends the search and no attachment crosses it. Reaching the head of the list also
                // ends it.
                do
                {
                    if (gi.BreakGPosContext)
                        return giNext;
                    gi = gi.PrevGlyph;
                    if (gi == null)
                        return giNext;
                } while (!CheckLookupFlags(gi, lookup));
                // lookup exit anchor
                index = posTable.Coverage.IndexOf(gi.GlyphIndex);
                if (index >= 0)
                    exitAnchor = posTable.ExitAnchors[index];
                // The earlier glyph may be covered only by another cursive subtable of the same
                // lookup, so every subtable is tried for an exit anchor and the first non-null one
                // is taken.
                if (exitAnchor == null)
                {
                    for (int j = 0; j < lookup.Positionings.Count; j++)
                    {
                        posTable
                            = lookup.Positionings[j] as CursiveAttachmentPositioningFormat1;
                        if (posTable == null)
                            continue;
                        index = posTable.Coverage.IndexOf(gi.GlyphIndex);
                        if (index >= 0)
                        {
                            exitAnchor = posTable.ExitAnchors[index];
                            if (exitAnchor != null)
                                break;
                        }
                    }
                    // Without any exit anchor the method returns at once; it does not try further
                    // entry subtables.
                    if (exitAnchor == null)
                        return giNext;
                }
                // application position alignment
                GlyphInfo giLeft = gi;
                // FirstCursive links each glyph of a connected run to the run's first glyph. A
                // left glyph not yet in a run starts one, and the current glyph joins that run.
                // The right-to-left pass below uses giTop to know where to stop.
                GlyphInfo giTop = giLeft.FirstCursive;
                if (giTop == null)
                {
                    giLeft.FirstCursive = giLeft;
                    giTop = giLeft;
                }
                giCurrent.FirstCursive = giTop;
                // Vertical text is aligned along the advance axis by shrinking the current advance
                // and nudging X only. The break leaves the loop before the shared Y step below.
                if (giLeft.Vertical)
                {
                    // Example: left YPlacement 0 with exit Y 100, and current YPlacement 0 with
                    // entry Y 900 and advance 1000. This gives height1 100 and height2 -100, so
                    // the advance drops by 200 to 800.
                    int height1 = giLeft.YPlacement + exitAnchor.YCoordinate;
                    int height2 = giCurrent.YPlacement + entryAnchor.YCoordinate
                        - giCurrent.GlyphAdvance;
                    giCurrent.GlyphAdvance -= height1 - height2;
                    int x1 = giLeft.XPlacement + exitAnchor.XCoordinate;
                    int x2 = giCurrent.XPlacement + entryAnchor.XCoordinate;
                    giCurrent.XPlacement += x1 - x2;
                    break;
                }
                else if (giLeft.RightToLeft)
                {
                    // Example: left XPlacement 0 with exit X 50, and current XPlacement 0 with
                    // entry X 300 and advance 400. This gives x1 50 and x2 -100, so the current
                    // advance drops by 150 to 250.
                    int x1 = giLeft.XPlacement + exitAnchor.XCoordinate;
                    int x2 = giCurrent.XPlacement + entryAnchor.XCoordinate
                        - giCurrent.GlyphAdvance;
                    giCurrent.GlyphAdvance -= x1 - x2;
                }
                else
                {
                    // Example: left advance 500 and exit X 480, current entry X 20, both
                    // placements 0. This gives x1 480, x2 520 and dx -40, so the current glyph is
                    // drawn 40 units further left and the pen moves 40 units less after it.
                    int x1 = giLeft.XPlacement + exitAnchor.XCoordinate;
                    int x2 = giCurrent.XPlacement + entryAnchor.XCoordinate
                        + giLeft.GlyphAdvance;
                    int dx = x1 - x2;
                    giCurrent.GlyphAdvance += dx;
                    giCurrent.XPlacement += dx;
                }
                // Both horizontal directions then match heights: the current glyph moves so its
                // entry anchor sits level with the left exit anchor. Example: exit Y 200 and entry
                // Y 50 with zero placements give dy 150.
                int y1 = giLeft.YPlacement + exitAnchor.YCoordinate;
                int y2 = giCurrent.YPlacement + entryAnchor.YCoordinate;
                int dy = y1 - y2;
                giCurrent.YPlacement += dy;
                // For a right-to-left lookup on right-to-left glyphs, the vertical offset is moved
                // off the newly attached glyph. It is reset to 0, and its negation is added to
                // every earlier glyph back to and including giTop, which keeps relative heights.
                // Example: a current YPlacement of 30 becomes 0, and each earlier glyph of the run
                // is lowered by 30.
                if (lookup.RightToLeft && giCurrent.RightToLeft && giCurrent.YPlacement != 0)
                {
                    // handle for R2L
                    int length = -giCurrent.YPlacement;
                    giCurrent.YPlacement = 0;
                    do
                    {
                        giCurrent = giCurrent.PrevGlyph;
                        giCurrent.YPlacement += length;
                    } while (giCurrent != giTop);
                }
                // Only the first subtable that produced an attachment is applied.
                break;
            }
            return giNext;
        }

        /// <summary>
        /// Places the current mark glyph on the nearest preceding base glyph. The backward search
        /// runs once, for the first subtable that covers the mark. It skips glyphs rejected by
        /// CheckLookupFlags, other marks, glyphs that already have a BaseGlyph, and ligature
        /// components other than the first. Later subtables that cover the mark reuse the same
        /// base, and the first one whose anchors align ends the loop. The glyph after the mark is
        /// always returned.
        /// </summary>
        private GlyphInfo ApplyMarkToBaseAttachment(GlyphInfo gi, GPosLookup lookup)
        {
            GlyphInfo giCurrent = gi;
            GlyphInfo giNext = gi.NextGlyph;
            // Set once the base search has run, so later subtables reuse gi instead of walking
            // further back.
            bool isFirstGlyph = false;
            // Arabic glyph - find corresponding feature
            for (int i = 0; i < lookup.Positionings.Count; i++)
            {
                MarkToBaseAttachmentPositioningFormat1 posTable
                    = lookup.Positionings[i] as MarkToBaseAttachmentPositioningFormat1;
                if (posTable == null)
                    continue;
                // try to apply positioning to the next Arabic glyph
                int markIndex = posTable.MarkCoverage.IndexOf(giCurrent.GlyphIndex);
                if (markIndex < 0)
                    continue;
                // previous glyph
                if (!isFirstGlyph)
                {
                    // GPosRunStart is tested before moving, on the current glyph first, so a mark
                    // that starts a run is never attached. Reaching the list head also leaves the
                    // mark unmoved.
                    do
                    {
                        if (gi.GPosRunStart)
                            return giNext;
                        gi = gi.PrevGlyph;
                        if (gi == null)
                            return giNext;
                    } while (!CheckLookupFlags(gi, lookup)
                        || gi.MarkClass
                        || gi.BaseGlyph != null
                        || gi.LigatureComponentIndex != 0);
                    isFirstGlyph = true;
                }
                int baseIndex = posTable.BaseCoverage.IndexOf(gi.GlyphIndex);
                // If this subtable does not cover the base, the mark stays unmoved here and the
                // loop tries the next subtable with the same base.
                if (baseIndex >= 0)
                {
                    // AlignAnchorPoints returns false when the base has no anchor for the mark's
                    // class, which also lets the next subtable try.
                    if (AlignAnchorPoints(gi, giCurrent, posTable.BaseAnchors,
                        posTable.MarkArray, baseIndex, markIndex))
                        break;
                }
            }
            return giNext;
        }

        /// <summary>
        /// Places the current mark on a component of a preceding ligature. The backward search runs
        /// once. It skips glyphs rejected by CheckLookupFlags, marks and glyphs with a BaseGlyph,
        /// but unlike mark-to-base it accepts any ligature component. The found glyph's id is then
        /// checked against the ligature coverage of each subtable that covers the mark, and the
        /// first successful alignment stops the loop.
        /// </summary>
        private GlyphInfo ApplyMarkToLigatureAttachment(GlyphInfo gi, GPosLookup lookup)
        {
            GlyphInfo giCurrent = gi;
            GlyphInfo giNext = gi.NextGlyph;
            // Glyph id of the glyph found by the backward search, kept across subtables together
            // with gi.
            ushort ligatureIndex = 0;
            bool isFirstGlyph = false;
            for (int i = 0; i < lookup.Positionings.Count; i++)
            {
                MarkToLigatureAttachmentPositioningFormat1 posTable
                    = lookup.Positionings[i] as MarkToLigatureAttachmentPositioningFormat1;
                if (posTable == null)
                    continue;
                // try to apply positioning to the next Arabic glyph
                int markIndex = posTable.MarkCoverage.IndexOf(giCurrent.GlyphIndex);
                if (markIndex < 0)
                    continue;
                // previous glyph
                if (!isFirstGlyph)
                {
                    do
                    {
                        if (gi.GPosRunStart)
                            return giNext;
                        gi = gi.PrevGlyph;
                        if (gi == null)
                            return giNext;
                    } while (!CheckLookupFlags(gi, lookup)
                        || gi.MarkClass
                        || gi.BaseGlyph != null);
                    ligatureIndex = gi.GlyphIndex;
                    isFirstGlyph = true;
                }
                // The ligature coverage is tested with the id remembered from the first search,
                // since gi does not move after it.
                int ligIndex = posTable.LigatureCoverage.IndexOf(ligatureIndex);
                if (ligIndex >= 0)
                {
                    // find component
                    LigatureAttach ligature = posTable.LigatureAttaches[ligIndex];
                    int count = ligature.ComponentCount;
                    // A ligature record with no components has nothing to attach to, so this
                    // subtable is passed over.
                    if (count > 0)
                    {
                        // The mark goes on the last component, unless its LigatureGlyphIndex
                        // equals the ligature's glyph id and is nonzero. In that case the mark's
                        // own component index is used, clamped to the last one. Example: 3
                        // components and a recorded index of 1 give compIndex 1, and a recorded
                        // index of 5 gives 2.
                        int compIndex = count - 1;
                        if (ligatureIndex == giCurrent.LigatureGlyphIndex && ligatureIndex != 0)
                            compIndex = Math.Min(compIndex, giCurrent.LigatureComponentIndex);
                        if (AlignAnchorPoints(gi, giCurrent, ligature.ComponentAnchors,
                                posTable.MarkArray, compIndex, markIndex))
                            break;
                    }
                }
            }
            return giNext;
        }
        /// <summary>
        /// Stacks the current mark on the glyph just before it that passes CheckLookupFlags. The
        /// current glyph's BaseGlyph and LigatureGlyphIndex are captured up front. The walk back
        /// runs once. It gives up unless the earlier glyph shares that BaseGlyph and, when the
        /// current LigatureGlyphIndex is nonzero, the same component index. The earlier glyph must
        /// then be in Mark2Coverage for an anchor to be applied.
        /// </summary>
        private GlyphInfo ApplyMarkToMarkAttachment(
            GlyphInfo gi,
            GPosLookup lookup)
        {
            GlyphInfo giCurrent = gi;
            GlyphInfo giNext = gi.NextGlyph;
            GlyphInfo baseGlyph = gi.BaseGlyph;
            ushort ligatureIndex = gi.LigatureGlyphIndex;
            bool isFirstGlyph = false;
            for (int i = 0; i < lookup.Positionings.Count; i++)
            {
                MarkToMarkAttachmentPositioningFormat1 posTable
                    = lookup.Positionings[i] as MarkToMarkAttachmentPositioningFormat1;
                if (posTable == null)
                    continue;
                // try to apply positioning to the next Arabic glyph
                int markIndex = posTable.Mark1Coverage.IndexOf(giCurrent.GlyphIndex);
                if (markIndex < 0)
                    continue;
                // previous glyph
                if (!isFirstGlyph)
                {
                    do
                    {
                        if (gi.GPosRunStart)
                            return giNext;
                        gi = gi.PrevGlyph;
                        if (gi == null)
                            return giNext;
                    } while (!CheckLookupFlags(gi, lookup));
                    // This stops marks from stacking across different bases or different ligature
                    // components. When the current glyph's LigatureGlyphIndex is 0, the component
                    // check is skipped.
                    if (gi.BaseGlyph != baseGlyph ||
                        (ligatureIndex != 0 && giCurrent.LigatureComponentIndex != gi.LigatureComponentIndex))
                        return giNext;
                    isFirstGlyph = true;
                }
                int baseIndex = posTable.Mark2Coverage.IndexOf(gi.GlyphIndex);
                if (baseIndex >= 0)
                {
                    // Uses the mark-to-mark variant, whose left-to-right math does not subtract a
                    // base advance.
                    if (AlignAnchorPointsMarkToMark(gi, giCurrent,
                        posTable.Mark2Anchors, posTable.Mark1Array,
                        baseIndex, markIndex))
                        break;
                }
            }
            return giNext;
        }

        /// <summary>
        /// Handles contextual positioning in three subtable formats. Format 1 matches glyph ids
        /// from the rule set chosen by the current glyph's coverage index. Format 2 matches class
        /// values from one ClassDef. Format 3 matches one coverage table per position. The first
        /// matching rule supplies PosLookups and sets giNext to the glyph after the matched input.
        /// The nested lookups then run on the glyphs at their SequenceIndex, and giNext is returned
        /// so the caller resumes after the whole input sequence.
        /// </summary>
        private GlyphInfo ApplyGPosContextual(GlyphInfo gi, GPosLookup lookup)
        {
            GlyphInfo giCurrent = gi;
            GlyphInfo giNext = gi.NextGlyph;
            // Stays null when nothing matches; then no nested lookup runs and only the successor
            // of the current glyph is returned.
            PosLookup[] posLookups = null;
            for (int i = 0; i < lookup.Positionings.Count; i++)
            {
                Positioning positioning = lookup.Positionings[i];
                if (positioning.PosFormat == 1)
                {
                    ContextualPositioningFormat1 rule
                        = (ContextualPositioningFormat1)positioning;
                    int first = rule.Coverage.IndexOf(giCurrent.GlyphIndex);
                    if (first < 0)
                        continue;
                    PosRule[] posRules = rule.PosRuleSets[first];
                    bool match = false;
                    for (int j = 0; j < posRules.Length; j++)
                    {
                        // Inputs[0] stands for the current glyph, which coverage has already
                        // matched, so comparison starts at index 1 on the next glyph.
                        gi = giCurrent.NextGlyph;
                        PosRule posRule = posRules[j];
                        ushort[] inputs = posRule.Inputs;
                        match = true;
                        // A glyph rejected by CheckLookupFlags is skipped without using up an
                        // input: k-- cancels the loop's k++ while gi still advances. A missing
                        // glyph or the start of a new run fails the rule. On success, gi ends one
                        // past the last matched input. Example: inputs of length 3 with nothing
                        // skipped leave gi three glyphs after the current one.
                        for (int k = 1; k < inputs.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.GPosRunStart)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            if (gi.GlyphIndex != inputs[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            giNext = gi;
                            posLookups = posRule.PosLookups;
                            break;
                        }
                    }
                    // A rule set with no match lets the next subtable try, and a match stops the
                    // scan of subtables.
                    if (!match)
                        continue;
                    break;
                }
                else if (positioning.PosFormat == 2)
                {
                    ushort glyphId = giCurrent.GlyphIndex;
                    ContextualPositioningFormat2 rule
                        = (ContextualPositioningFormat2)positioning;
                    if (!rule.Coverage.Contains(glyphId))
                        continue;
                    ClassTable firstClassDef = rule.ClassDef;
                    int index = firstClassDef.GetIndex(glyphId);
                    // Glyphs missing from the ClassDef count as class 0. This holds for the
                    // current glyph choosing the rule set and for every following input.
                    int first = index < 0 ? 0 : firstClassDef.GetClass(index);
                    // In format 2, coverage of the current glyph is only a gate; the rule set is
                    // indexed by the glyph's class, not its coverage index.
                    PosClassRule[] posClassRules = rule.PosClassSets[first];
                    bool match = false;
                    for (int j = 0; j < posClassRules.Length; j++)
                    {
                        gi = giCurrent.NextGlyph;
                        PosClassRule posClassRule = posClassRules[j];
                        ushort[] inputs = posClassRule.InputClasses;
                        match = true;
                        for (int k = 1; k < inputs.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.GPosRunStart)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            index = firstClassDef.GetIndex(gi.GlyphIndex);
                            int number = index < 0 ? 0 : firstClassDef.GetClass(index);
                            if (number != inputs[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            giNext = gi;
                            posLookups = posClassRule.PosLookups;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    break;
                }
                else if (positioning.PosFormat == 3)
                {
                    ContextualPositioningFormat3 rule
                        = (ContextualPositioningFormat3)positioning;
                    CoverageTable[] coverages = rule.Coverages;
                    // An empty coverage list can never match, so it is skipped before coverages[0]
                    // is read.
                    if (coverages.Length == 0)
                        continue;
                    if (!coverages[0].Contains(giCurrent.GlyphIndex))
                        continue;
                    gi = giCurrent.NextGlyph;
                    bool match = true;
                    for (int j = 1; j < coverages.Length; gi = gi.NextGlyph, j++)
                    {
                        if (gi == null || gi.GPosRunStart)
                            match = false;
                        else if (!CheckLookupFlags(gi, lookup))
                        {
                            j--;
                            continue;
                        }
                        if (!match)
                            break;
                        if (!coverages[j].Contains(gi.GlyphIndex))
                        {
                            match = false;
                            break;
                        }
                    }
                    // Only a full match ends the subtable scan; a failed chain falls through to
                    // the next subtable.
                    if (match)
                    {
                        giNext = gi;
                        posLookups = rule.PosLookups;
                        break;
                    }
                }
            }
            // do position substitution
            if (posLookups != null)
            {
                // Each nested lookup targets the input glyph at SequenceIndex. Counting starts at
                // the current glyph as index 0 and includes only glyphs that pass
                // CheckLookupFlags. ApplyGPosLookup's return value is ignored here, and the resume
                // point stays giNext.
                for (int i = 0; i < posLookups.Length; i++)
                {
                    PosLookup posLookup = posLookups[i];
                    gi = giCurrent;
                    for (int j = 0; j < posLookup.SequenceIndex; j++)
                    {
                        gi = gi.NextGlyph;
                        while (!CheckLookupFlags(gi, lookup))
                            gi = gi.NextGlyph;
                    }
                    // LookupListIndex addresses the lookup list held in _gposLookups, so a rule
                    // can reach any lookup stored there.
                    GPosLookup sLookup = _gposLookups[posLookup.LookupListIndex];
                    ApplyGPosLookup(gi, sLookup);
                }
            }
            return giNext;
        }

        /// <summary>
        /// Handles chaining contextual positioning in the same three formats. It extends contextual
        /// matching with lookahead glyphs after the input and backtrack glyphs before it. The input
        /// is matched first, then the lookahead from the glyph after the input, then the backtrack
        /// walking back from the glyph before the current one. Any failure moves on to the next
        /// rule or subtable. On success, giNext is the glyph right after the input, so lookahead
        /// glyphs are not jumped over, and the nested PosLookups run as in ApplyGPosContextual.
        /// </summary>
        private GlyphInfo ApplyGPosChainingContextual(GlyphInfo gi, GPosLookup lookup)
        {
            GlyphInfo giCurrent = gi;
            GlyphInfo giNext = gi.NextGlyph;
            PosLookup[] posLookups = null;
            for (int ii = 0; ii < lookup.Positionings.Count; ii++)
            {
                Positioning position = lookup.Positionings[ii];
                if (position.PosFormat == 1)
                {
                    ChainingContextualPositioningFormat1 rule
                        = (ChainingContextualPositioningFormat1)position;
                    int first = rule.Coverage.IndexOf(giCurrent.GlyphIndex);
                    if (first < 0)
                        continue;
                    ChainPosRule[] posRules = rule.ChainPosSets[first];
                    bool match = false;
                    for (int j = 0; j < posRules.Length; j++)
                    {
                        gi = giCurrent.NextGlyph;
                        ChainPosRule posRule = posRules[j];
                        ushort[] inputs = posRule.Inputs;
                        match = true;
                        for (int k = 1; k < inputs.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.GPosRunStart)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            if (gi.GlyphIndex != inputs[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (!match)
                            continue;
                        // Remembers the position after the input; this, not the end of the
                        // lookahead, becomes giNext.
                        GlyphInfo glyphAfter = gi;
                        ushort[] lookaheads = posRule.Lookaheads;
                        // Lookahead matching stops at BreakGPosContext rather than GPosRunStart.
                        // It skips flag-rejected glyphs the same way input matching does.
                        for (int k = 0; k < lookaheads.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.BreakGPosContext)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            if (gi.GlyphIndex != lookaheads[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (!match)
                            continue;
                        // Backtrack never crosses a BreakGPosContext glyph. When the current glyph
                        // or a visited glyph carries it, the next step becomes null, which fails
                        // any remaining backtrack entry. Backtracks[0] is compared with the glyph
                        // nearest to the current one.
                        gi = giCurrent.BreakGPosContext ? null : giCurrent.PrevGlyph;
                        ushort[] backtracks = posRule.Backtracks;
                        for (int k = 0; k < backtracks.Length; gi = gi.BreakGPosContext ? null : gi.PrevGlyph, k++)
                        {
                            if (gi == null)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                // A flag-rejected glyph that carries BreakGPosContext ends the
                                // match here instead of being stepped over.
                                if (gi.BreakGPosContext)
                                    match = false;
                                else
                                {
                                    k--;
                                    continue;
                                }
                            }
                            if (!match)
                                break;
                            if (gi.GlyphIndex != backtracks[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            giNext = glyphAfter;
                            posLookups = posRule.PosLookups;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    break;
                }
                else if (position.PosFormat == 2)
                {
                    ushort glyphId = giCurrent.GlyphIndex;
                    ChainingContextualPositioningFormat2 rule
                        = (ChainingContextualPositioningFormat2)position;
                    if (!rule.Coverage.Contains(glyphId))
                        continue;
                    // Format 2 uses three class tables, one each for the input, lookahead and
                    // backtrack sequences. Each maps an unlisted glyph to class 0.
                    ClassTable firstClassDef = rule.InputClassDef;
                    ClassTable lookaheadClassDef = rule.LookaheadClassDef;
                    ClassTable backtrackClassDef = rule.BacktrackClassDef;
                    int index = firstClassDef.GetIndex(glyphId);
                    int first = index < 0 ? 0 : firstClassDef.GetClass(index);
                    ChainPosClassRule[] posClassRules = rule.ChainPosSets[first];
                    bool match = false;
                    for (int j = 0; j < posClassRules.Length; j++)
                    {
                        gi = giCurrent.NextGlyph;
                        ChainPosClassRule posClassRule = posClassRules[j];
                        ushort[] inputs = posClassRule.InputClasses;
                        match = true;
                        for (int k = 1; k < inputs.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.GPosRunStart)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            index = firstClassDef.GetIndex(gi.GlyphIndex);
                            int number = index < 0 ? 0 : firstClassDef.GetClass(index);
                            if (number != inputs[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (!match)
                            continue;
                        GlyphInfo glyphAfter = gi;
                        ushort[] lookaheads = posClassRule.LookaheadClasses;
                        for (int k = 0; k < lookaheads.Length; gi = gi.NextGlyph, k++)
                        {
                            if (gi == null || gi.BreakGPosContext)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                k--;
                                continue;
                            }
                            if (!match)
                                break;
                            index = lookaheadClassDef.GetIndex(gi.GlyphIndex);
                            int number = index < 0 ? 0 : lookaheadClassDef.GetClass(index);
                            if (number != lookaheads[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (!match)
                            continue;
                        gi = giCurrent.BreakGPosContext ? null : giCurrent.PrevGlyph;
                        ushort[] backtracks = posClassRule.BacktrackClasses;
                        for (int k = 0; k < backtracks.Length; gi = gi.BreakGPosContext ? null : gi.PrevGlyph, k++)
                        {
                            if (gi == null)
                                match = false;
                            else if (!CheckLookupFlags(gi, lookup))
                            {
                                if (gi.BreakGPosContext)
                                    match = false;
                                else
                                {
                                    k--;
                                    continue;
                                }
                            }
                            if (!match)
                                break;
                            index = backtrackClassDef.GetIndex(gi.GlyphIndex);
                            int number = index < 0 ? 0 : backtrackClassDef.GetClass(index);
                            if (number != backtracks[k])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            giNext = glyphAfter;
                            posLookups = posClassRule.PosLookups;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    break;
                }
                else if (position.PosFormat == 3)
                {
                    ChainingContextualPositioningFormat3 rule
                        = (ChainingContextualPositioningFormat3)position;
                    // Format 3 has no rule sets. Each subtable holds one chain of coverage tables:
                    // input first, then lookahead, then backtrack.
                    CoverageTable[] coverages = rule.InputCoverages;
                    if (coverages.Length == 0)
                        continue;
                    if (!coverages[0].Contains(giCurrent.GlyphIndex))
                        continue;
                    gi = giCurrent.NextGlyph;
                    bool match = true;
                    for (int j = 1; j < coverages.Length; gi = gi.NextGlyph, j++)
                    {
                        if (gi == null || gi.GPosRunStart)
                            match = false;
                        else if (!CheckLookupFlags(gi, lookup))
                        {
                            j--;
                            continue;
                        }
                        if (!match)
                            break;
                        if (!coverages[j].Contains(gi.GlyphIndex))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    // As in formats 1 and 2, the glyph after the input is kept for giNext before
                    // the lookahead walk moves gi on.
                    GlyphInfo glyphAfter = gi;
                    coverages = rule.LookaheadCoverages;
                    for (int j = 0; j < coverages.Length; gi = gi.NextGlyph, j++)
                    {
                        if (gi == null || gi.BreakGPosContext)
                            match = false;
                        else if (!CheckLookupFlags(gi, lookup))
                        {
                            j--;
                            continue;
                        }
                        if (!match)
                            break;
                        if (!coverages[j].Contains(gi.GlyphIndex))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    gi = giCurrent.BreakGPosContext ? null : giCurrent.PrevGlyph;
                    coverages = rule.BacktrackCoverages;
                    for (int j = 0; j < coverages.Length; gi = gi.BreakGPosContext ? null : gi.PrevGlyph, j++)
                    {
                        if (gi == null)
                            match = false;
                        else if (!CheckLookupFlags(gi, lookup))
                        {
                            if (gi.BreakGPosContext)
                                match = false;
                            else
                            {
                                j--;
                                continue;
                            }
                        }
                        if (!match)
                            break;
                        if (!coverages[j].Contains(gi.GlyphIndex))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (!match)
                        continue;
                    giNext = glyphAfter;
                    posLookups = rule.PosLookups;
                    break;
                }
            }
            // do position substitution
            if (posLookups != null)
            {
                // Same nested-lookup pass as in ApplyGPosContextual: SequenceIndex counts input
                // glyphs from the current one and skips flag-rejected glyphs.
                for (int i = 0; i < posLookups.Length; i++)
                {
                    PosLookup posLookup = posLookups[i];
                    gi = giCurrent;
                    for (int j = 0; j < posLookup.SequenceIndex; j++)
                    {
                        gi = gi.NextGlyph;
                        while (!CheckLookupFlags(gi, lookup))
                            gi = gi.NextGlyph;
                    }
                    GPosLookup sLookup = _gposLookups[posLookup.LookupListIndex];
                    ApplyGPosLookup(gi, sLookup);
                }
            }
            return giNext;
        }

        // Positionings
        private bool AlignAnchorPoints(
            GlyphInfo giFrom,
            GlyphInfo giTo,
            AnchorTable[][] anchors,
            MarkArray markArray,
            int baseIndex,
            int markIndex)
        {
            // Moves the mark giTo so that the anchor for its mark class meets the matching anchor
            // of giFrom. anchors is indexed first by base or component index, then by mark class.
            // A null anchor returns false so the caller can try another subtable. The new offsets
            // replace the mark's placement, and its advance and advance delta are zeroed. Example
            // for left-to-right: a base at XPlacement 0 with anchor (300, 600), a mark at 0 with
            // anchor (100, 0) and a reference advance of 500 give X -300 and Y 600.
            int markClass = markArray.Classes[markIndex];
            AnchorTable markAnchor = markArray.Anchors[markIndex];
            AnchorTable baseAnchor = anchors[baseIndex][markClass];
            if (baseAnchor == null)
                return false;
            int x1 = giFrom.XPlacement + baseAnchor.XCoordinate;
            int x2 = giTo.XPlacement + markAnchor.XCoordinate;
            int y1 = giFrom.YPlacement + baseAnchor.YCoordinate;
            int y2 = giTo.YPlacement + markAnchor.YCoordinate;
            if (giTo.Vertical)
            {
                giTo.XPlacement = x1 - x2;
                giTo.YPlacement = y1 - y2;
            }
            else if (giTo.RightToLeft)
            {
                // For right-to-left text the X difference is reversed, and giFrom's
                // GlyphAdvanceDelta is subtracted.
                giTo.XPlacement = x2 - x1 - giFrom.GlyphAdvanceDelta;
                giTo.YPlacement = y1 - y2;
            }
            else
            {
                // A left-to-right mark follows its base, so the offset is pulled back by a
                // reference advance. That is the mark's own BaseGlyph if set, otherwise giFrom's
                // BaseGlyph, otherwise giFrom itself.
                GlyphInfo giRef = giTo.BaseGlyph;
                if (giRef == null)
                    giRef = giFrom.BaseGlyph;
                if (giRef == null)
                    giRef = giFrom;
                giTo.XPlacement = x1 - x2 - giRef.GlyphAdvance;
                giTo.YPlacement = y1 - y2;
            }
            // Zeroing the advance and its delta keeps the attached mark from pushing later glyphs
            // along.
            giTo.GlyphAdvance = 0;
            giTo.GlyphAdvanceDelta = 0;
            return true;
        }
        /// <summary>
        /// Uses the same anchor lookup and false return as AlignAnchorPoints. Vertical and
        /// left-to-right marks both get the plain anchor difference with no advance subtracted,
        /// while right-to-left still reverses X and subtracts giFrom's GlyphAdvanceDelta. Example:
        /// an earlier mark at XPlacement -300 with anchor (100, 700), and a current mark at 0 with
        /// anchor (100, 0), give X -300 and Y 700 plus the earlier mark's YPlacement.
        /// </summary>
        private bool AlignAnchorPointsMarkToMark(
            GlyphInfo giFrom,
            GlyphInfo giTo,
            AnchorTable[][] anchors,
            MarkArray markArray,
            int baseIndex,
            int markIndex)
        {
            int markClass = markArray.Classes[markIndex];
            AnchorTable markAnchor = markArray.Anchors[markIndex];
            AnchorTable baseAnchor = anchors[baseIndex][markClass];
            if (baseAnchor == null)
                return false;
            int x1 = giFrom.XPlacement + baseAnchor.XCoordinate;
            int x2 = giTo.XPlacement + markAnchor.XCoordinate;
            int y1 = giFrom.YPlacement + baseAnchor.YCoordinate;
            int y2 = giTo.YPlacement + markAnchor.YCoordinate;
            if (giTo.Vertical || !giTo.RightToLeft)
            {
                giTo.XPlacement = x1 - x2;
                giTo.YPlacement = y1 - y2;
            }
            else
            {
                giTo.XPlacement = x2 - x1- giFrom.GlyphAdvanceDelta;
                giTo.YPlacement = y1 - y2;
            }
            giTo.GlyphAdvance = 0;
            giTo.GlyphAdvanceDelta = 0;
            return true;
        }

        #endregion

        #region methods

        /// <summary>
        /// Gets the number of supported glyphs and the Panose value between this font and 
        /// the specified font 
        /// </summary>
        /// <param name="text">text</param>
        /// <param name="fss">specified font</param>
        /// <param name="panoseIndex">Panose value</param>
        /// <param name="supportedGlyphCount">number of supported glyphs</param>
        public void GetFontDifference(string text, FontSubSet fss, out int panoseIndex, out int supportedGlyphCount)
        {
            // Scores fss against this font for the given text. If either font is invalid, the text
            // is empty or fixed pitch differs, panoseIndex is -1 and supportedGlyphCount is 0. If
            // fss supports none of the text, panoseIndex is -1 and the reported count is kept.
            // Otherwise the score is the PANOSE distance, plus fss's family class for
            // right-to-left text, plus a penalty for unsupported characters.
            if (IsInvalid || fss.IsInvalid || string.IsNullOrEmpty(text) || IsFixedPitch != fss.IsFixedPitch)
            {
                panoseIndex = -1;
                supportedGlyphCount = 0;
            }
            else
            {
                // The count comes from fss, the candidate font, not from this font.
                supportedGlyphCount = fss.GetCountMetrics(text);
                if (supportedGlyphCount <= 0)
                    panoseIndex = -1;
                else
                {
                    panoseIndex = GetDiffPanoseIndex(fss);
                    if (FontShaping.IsRightToLeft(text))
                        panoseIndex += fss._familyClass;
                    // Integer penalty for unsupported characters. Example: with 10 characters of
                    // which 8 are supported, it adds 2 * IsolateStatus / 10, truncated toward
                    // zero. When the count equals the text length it adds nothing.
                    panoseIndex += (text.Length - supportedGlyphCount) * IsolateStatus / text.Length;
                }
            }
        }

        /// <summary>
        /// Gets the most compatible font in the collection of substitute fonts
        /// </summary>
        /// <param name="text">to be analyzed</param>
        /// <param name="substitutions">font collection</param>
        /// <returns>the most compatible font</returns>
        public FontSubSet GetAlternativeFont(string text, IEnumerable<FontSubSet> substitutions)
        {
            // Returns the candidate with the lowest score, computed as in GetFontDifference, among
            // fonts that support at least one character of the text. Returns null when this font
            // is invalid, the text is empty or no candidate qualifies.
            if (IsInvalid)
                return null;
            if (string.IsNullOrEmpty(text))
                return null;
            bool isRToL = FontShaping.IsRightToLeft(text);

            // Starts at int.MaxValue so that any real score replaces it.
            int panoseValue = int.MaxValue;
            FontSubSet substitution = null;

            foreach (FontSubSet fss in substitutions)
            {
                int count = fss.GetCountMetrics(text);
                if (count > 0)
                {
                    // The first qualifying candidate is accepted whatever its pitch. After that,
                    // only candidates whose IsFixedPitch matches this font's are scored, and they
                    // replace the current pick only by scoring strictly lower.
                    if(substitution == null || IsFixedPitch == fss.IsFixedPitch)
                    { 
                        int curValue = GetDiffPanoseIndex(fss);
                        if (isRToL)
                            curValue += fss._familyClass;

                        curValue += (text.Length - count) * IsolateStatus / text.Length;
                        // The strict comparison keeps the earliest candidate on ties, and a score
                        // of exactly 0 stops the search early.
                        if (curValue < panoseValue)
                        {
                            panoseValue = curValue;
                            substitution = fss;
                            if (panoseValue == 0)
                                break;
                        }
                    }
                }
            }
            return substitution;
        }

        /// <summary>
        /// Gets the Panose value between this font and the specified font 
        /// </summary>
        /// <param name="fss"></param>
        /// <returns></returns>
        public int GetDiffPanoseIndex(FontSubSet fss)
        {
            // Sums the absolute byte differences of the two PANOSE arrays, weighting the first
            // byte by 256. Example: first bytes 2 and 4, plus one other byte differing by 3, give
            // 2 * 256 + 3 = 515. Returns 0 when either array is null or this font's array is
            // shorter than the other's.
            int res = 0;
            if (_panose != null && fss._panose != null)
            {
                if (_panose.Length >= fss._panose.Length)
                {
                    for (int i = 0; i < _panose.Length; i++)
                    {
                        if (i == 0)
                            res += (Math.Abs(_panose[0] - fss._panose[0])) * 256;
                        else
                            res += Math.Abs(_panose[i] - fss._panose[i]);
                    }
                }
            }
            return res;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Base font name (a key for finding equal fonts in cash)
        /// </summary>
        public string FontName
        {
            get { return _fontKey.Name; }
        }
        /// <summary>
        /// Font style provided by font
        /// </summary>
        public FontStyle FontStyle
        {
            get { return _fontKey.Style; }
        }
        /// <summary>
        /// Font Bold
        /// </summary>
        public bool FontBold
        {
            get { return _fontKey.Bold; }
        }
        /// <summary>
        /// Font Italic
        /// </summary>
        public bool FontItalic
        {
            get { return _fontKey.Italic; }
        }
        /// <summary>
        /// Full path for font file
        /// </summary>
        public string FontFileName
        {
            get { return _fontFileName; }
        }
        /// <summary>
        /// Font name from font names table
        /// </summary>
        public string FontFamilyName
        {
            get { return _fontFamilyName; }
        }
        /// <summary>
        /// Font name from font names table
        /// </summary>
        public string BaseFont2Name
        {
            get { return _baseFont2Name; }
        }
        /// <summary>
        /// Font family class
        /// </summary>
        public int FamilyClass
        {
            get { return _familyClass; }
        }
        /// <summary>
        /// Get or set associated FontKey
        /// </summary>
        public FontKey FontKey
        {
            get { return _fontKey; }
            // Replacing the key changes what FontName, FontStyle, FontBold and FontItalic report,
            // since they all read _fontKey.
            set { _fontKey = value; }
        }
        /// <summary>
        /// PDF doesn't know what to do with "Fake" styles so these properties were created
        /// to set the correct core font
        /// </summary>
        public bool CoreFontBold
        {
            // Reads the bit of value 1 in _style, independently of FontBold, which comes from
            // _fontKey; CoreFontItalic reads the bit of value 2.
            get { return (_style & 1) > 0; }
        }
        /// <summary>
        /// PDF doesn't know what to do with "Fake" styles so these properties were created
        /// to set the correct core font
        /// </summary>
        public bool CoreFontItalic
        {
            get { return (_style & 2) > 0; }
        }

        /// <summary>
        /// The font program may be embedded in the PDF file. Embedding a font increases the 
        /// portability of the file to systems where the font is not available locally. 
        /// Emedding is allowed for all fonts
        /// </summary>
        public bool CanEmbed
        {
            // Returns true regardless of _fsType.
            get { return true; }
        }

        /// <summary>
        /// The font must be embedded. Editing is possible only until the document has been 
        /// closed, however subsequent readings do not authorize modifications.
        /// </summary>
        public bool MustRestrict
        {
            get { return (_fsType & 0x4) != 0; }
        }

        /// <summary>
        /// The font must be embedded. When opened, the document is automatically in Editing Mode.
        /// </summary>
        public bool MustObfuscate
        {
            get { return (_fsType & (0x04 | 0x08 | 0x0100 | 0x0200)) != 0; }
        }

        /// <summary>
        /// Subsetting of the embedded font is authorized.
        /// </summary>
        public bool CanSubset
        {
            get { return (_fsType & 0x0100) == 0; }
        }

        /// <summary>
        /// Font is invalid
        /// </summary>
        public bool IsInvalid
        {
            // A font is invalid when neither _cmap_1_0 nor _cmap_3_1 is set. GetFontDifference and
            // GetAlternativeFont return early on this.
            get { return _cmap_1_0 == null && _cmap_3_1 == null; }
        }
        /// <summary>
        /// Fixed pitch
        /// </summary>
        public bool IsFixedPitch
        {
            get { return _isFixedPitch; }
        }
        /// <summary>
        /// Sans serif
        /// </summary>
        public bool IsSansSerif
        {
            get { return _panose != null && _panose.Length > 0 && _panose[1] == 11; }
        }

        /// <summary>
        /// Font specific
        /// </summary>
        public bool IsFontSpecific
        {
            get { return _isFontSpecific; }
        }

        /// <summary>
        /// Loca table short format
        /// </summary>
        public bool LocaShortTable
        {
            get { return _locaShortTable; }
        }

        /// <summary>
        /// Gets the number of glyph metrics in hmtx table
        /// </summary>
        public int NumberOfMetrics
        {
            get { return _numberOfHMetrics; }
        }

        /// <summary>
        /// PANOSE typeface description data
        /// </summary>
        public byte[] Panose
        {
            get { return _panose; }
        }
        /// <summary>
        /// Measured clockwise from the up direction in degrees
        /// </summary>
        public float ItalicAngle
        {
            get { return _italicAngle; }
        }
        /// <summary>
        /// First character in the character map
        /// </summary>
        public int FirstChar
        {
            get { return _firstCharIndex; }
        }
        /// <summary>
        /// Last character in the character map
        /// </summary>
        public int LastChar
        {
            get { return _lastCharIndex; }
        }
        /// <summary>
        /// Typographic ascender. Scaled to 1000 units
        /// </summary>
        public int Ascent
        {
            get
            {
                // Font units are scaled to 1000 per em and rounded by Math.Round, which rounds
                // halves to even by default. Example: 1854 units at 2048 per em give 905.27, so
                // 905.
                return (int)Math.Round((double)_ascent * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// Typographic descender. If necessary, a negative value should be used. Scaled to 1000 units
        /// </summary>
        public int Descent
        {
            get
            {
                return (int)Math.Round((double)_descent * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The sum of ascents + descent
        /// </summary>
        public int Height
        {
            get
            {
                // Sums the already rounded values, so it can differ by one from rounding the raw
                // sum.
                return Ascent + Descent;
            }
        }
        /// <summary>
        /// Typographic line gap. Negative line gaps are explicitly disallowed.Sscaled to 1000 units
        /// </summary>
        public int ExternalLeading
        {
            get
            {
                return (int)Math.Round((double)_lineGap * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The leading associated with the font family
        /// </summary>
        public int InternalLeading
        {
            get
            {
                // The amount by which ascent plus descent exceeds one em, on the same 1000-unit
                // scale. Example: 1854 and 434 at 2048 per em give 240 * 1000 / 2048 = 117.19, so
                // 117.
                return (int)Math.Round((_ascent + (double)_descent - _unitsPerEm) * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _avgCharWidth
        /// </summary>
        public int AveCharWidth
        {
            get
            {
                return (int)Math.Round((double)_avgCharWidth * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _sCapHeight
        /// </summary>
        public int CapHeight
        {
            get
            {
                return (int)Math.Round((double)_sCapHeight * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _sxHeight
        /// </summary>
        public int XHeight
        {
            get
            {
                return (int)Math.Round((double)_sxHeight * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _xLeftBBox
        /// </summary>
        public int LeftBBox
        {
            get
            {
                return (int)Math.Round((double)_xLeftBBox * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _yBottomBBox
        /// </summary>
        public int TopBBox
        {
            get
            {
                return (int)Math.Round((double)_yBottomBBox * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _xRightBBox
        /// </summary>
        public int RightBBox
        {
            get
            {
                return (int)Math.Round((double)_xRightBBox * 1000 / _unitsPerEm);
            }
        }
        /// <summary>
        /// The value of the _yTopBBox
        /// </summary>
        public int BottomBBox
        {
            get
            {
                return (int)Math.Round((double)_yTopBBox * 1000 / _unitsPerEm);
            }
        }
        #endregion
      
        #region Static methods
        /// <summary>
        /// Get the font subset based on the font properties specified.
        /// </summary>
        /// <param name="font">Font object</param>
        /// <returns>a FontSubSet object</returns>
        public static FontSubSet GetFontSubSet(Font font)
        {
            // Only the Font's name, Bold and Italic feed the key; its size, underline and
            // strikeout play no part.
            return GetFontSubSet(new FontKey(font.Name, font.Bold, font.Italic));
        }

        /// <summary>
        /// Get the font subset based on the font properties specified.
        /// </summary>
        /// <param name="fontName">Name of font</param>
        /// <param name="bold">Bold style</param>
        /// <param name="italic">Italic style</param>
        /// <returns></returns>
        public static FontSubSet GetFontSubSet(string fontName, bool bold, bool italic)
        {
            // Builds the same kind of key as the Font overload, so passing font.Name, font.Bold
            // and font.Italic here is equivalent.
            return GetFontSubSet(new FontKey(fontName, bold, italic));
        }
        #endregion
    }
}
