/*
 * Runs contextual glyph substitution and the whole glyph-positioning stage of shaping over a
 * doubly linked chain of GlyphInfo records. ApplyChainedContextual and ApplyReverseChainedSingle
 * match a glyph together with its input, lookahead and backtrack neighbours. They skip glyphs that
 * CheckLookupFlags rejects and do not cross a GSubRunStart, then either run nested substitution
 * lookups or swap the glyph in place. PrepareForGPos has to run before ApplyGPos: it merges each
 * grapheme cluster's flags, format and script, sets base advances and zero placements, and marks
 * GPosRunStart glyphs with the LangSys chosen by GetGPosLangSys. ApplyGPos then walks those runs,
 * chooses lookups with PrepareGPosLookups, falls back to the kern table through ApplyKern, and
 * dispatches each lookup through ApplyGPosLookup, whose handlers return the next glyph to visit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

#nullable disable

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Matches one chained-contextual substitution lookup at gi and, on a match, runs its
        /// nested lookups. It returns the glyph after the matched input sequence, or gi.NextGlyph
        /// when no subtable matches. Subtables are tried in list order and the first one that
        /// matches wins.
        /// </summary>
        GlyphInfo ApplyChainedContextual(GlyphInfo gi, GSubLookup lookup, int altParam)
        {
            // giPrev stays pinned to the glyph under test (input position 0), while gi is reused
            // as the walking cursor in every matching loop below.
            var giPrev = gi;
            // Default result: without a match the caller moves on by exactly one glyph.
            var giCurrent = gi.NextGlyph;

            // Stays null unless a rule or subtable matches fully; it then holds the sequence
            // lookups to apply after matching.
            RuleLookup[] rules = null;
            var substs = lookup.Substitutions;
            for (var iSubst = 0; iSubst < substs.Count; iSubst++)
            {
                var subst = substs[iSubst];
                // Format 1 rules list literal glyph ids and are picked by the coverage index of
                // the first glyph.
                if (subst.SubstFormat == 1)
                {
                    var substChained = (ChainedContextualSubstitution1)subst;
                    // A negative index means the glyph is not covered, so this subtable cannot
                    // match.
                    var index = substChained.Coverage.IndexOf(giPrev.GlyphIndex);
                    if (index < 0)
                        continue;
                    // The coverage index selects one rule set, whose rules are tried in order
                    // until one matches fully; an empty rule set leaves rulePass false.
                    var ruleSets = substChained.RuleSets[index];
                    var rulePass = false;
                    for (var iRule = 0; iRule < ruleSets.Rules.Length; iRule++)
                    {
                        // Input position 0 is the covered glyph itself, so for every rule the
                        // cursor restarts just after it and matching begins at Inputs[1].
                        gi = giPrev.NextGlyph;
                        var rule = (SubChainedGlyphRule)ruleSets.Rules[iRule];
                        var ruleInput = rule.Inputs;
                        rulePass = true;
                        for (var i = 1; i < ruleInput.Length; i++)
                        {
                            // Skips glyphs that CheckLookupFlags rejects. Reaching the end of the
                            // chain or another GSub run start means the input cannot fit, so the
                            // rule fails.
                            while (true)
                            {
                                if (gi == null || gi.GSubRunStart)
                                    rulePass = false;
                                else if (CheckLookupFlags(gi, lookup))
                                    break;
                                else
                                {
                                    gi = gi.NextGlyph;
                                    continue;
                                }
                                break;
                            }
                            if (!rulePass)
                                break;
                            // The comparison happens after the skip, so ignored glyphs never count
                            // as input positions. Example: Inputs [A, B, C] still match the chain
                            // A, mark, B, C when the mark is rejected by the lookup flags.
                            if (gi.GlyphIndex != ruleInput[i])
                            {
                                rulePass = false;
                                break;
                            }
                            gi = gi.NextGlyph;
                        }
                        if (rulePass)
                        {
                            // The cursor now sits just past the last input glyph. Lookahead
                            // matching starts here, and this glyph becomes the return value if the
                            // whole rule matches.
                            var giCurtail = gi;
                            var ruleLookahead = rule.Lookahead;
                            for (var i = 0; i < ruleLookahead.Length; i++)
                            {
                                while (true)
                                {
                                    if (gi == null || gi.GSubRunStart)
                                        rulePass = false;
                                    else if (CheckLookupFlags(gi, lookup))
                                        break;
                                    else
                                    {
                                        gi = gi.NextGlyph;
                                        continue;
                                    }
                                    break;
                                }
                                if (!rulePass)
                                    break;
                                if (gi.GlyphIndex != ruleLookahead[i])
                                {
                                    rulePass = false;
                                    break;
                                }
                                gi = gi.NextGlyph;
                            }
                            if (rulePass)
                            {
                                // Backtrack runs leftwards from the glyph before giPrev, with
                                // Backtrack[0] as the nearest preceding glyph. When giPrev itself
                                // starts a GSub run there is nothing before it, so any rule with
                                // backtrack entries fails.
                                gi = giPrev.GSubRunStart ? null : giPrev.PrevGlyph;
                                var ruleBacktrack = rule.Backtrack;
                                for (var i = 0; i < ruleBacktrack.Length; i++)
                                {
                                    while (true)
                                    {
                                        // Unlike forward matching, a run-start glyph that passes
                                        // the flags can still be matched here; only a rejected
                                        // run-start glyph stops the walk.
                                        if (gi == null)
                                            rulePass = false;
                                        else if (CheckLookupFlags(gi, lookup))
                                            break;
                                        else if (gi.GSubRunStart)
                                            rulePass = false;
                                        else
                                        {
                                            gi = gi.PrevGlyph;
                                            continue;
                                        }
                                        break;
                                    }
                                    if (!rulePass)
                                        break;
                                    if (gi.GlyphIndex != ruleBacktrack[i])
                                    {
                                        rulePass = false;
                                        break;
                                    }
                                    // After a run-start glyph is matched the walk ends, so any
                                    // further backtrack entry fails.
                                    gi = gi.GSubRunStart ? null : gi.PrevGlyph;
                                }
                                // Input, lookahead and backtrack all matched: record the resume
                                // glyph and the nested lookups, and stop trying rules.
                                if (rulePass)
                                {
                                    giCurrent = giCurtail;
                                    rules = rule.Lookups;
                                    break;
                                }
                            }
                        }
                    }
                    // A failed subtable lets the next subtable try; a matching one ends the
                    // search.
                    if (!rulePass)
                        continue;
                    break;
                }
                // Format 2 compares glyphs by class, using separate class tables for input,
                // lookahead and backtrack.
                if (subst.SubstFormat == 2)
                {
                    var glyphIndex = giPrev.GlyphIndex;
                    var substChained = (ChainedContextualSubstitution2)subst;
                    if (!substChained.Coverage.Contains(glyphIndex))
                        continue;
                    var classTable = substChained.Input;
                    // A glyph absent from the Input class table is class 0, and that class also
                    // selects the rule set. Example: a covered glyph missing from Input uses
                    // RuleSets[0].
                    var i2 = classTable.GetIndex(glyphIndex);
                    var @class = i2 < 0 ? 0 : classTable.GetClass(i2);
                    var classRules = substChained.RuleSets[@class].Rules;
                    var rulePass = false;
                    for (var iRule = 0; iRule < classRules.Length; iRule++)
                    {
                        gi = giPrev.NextGlyph;
                        var rule = (SubChainedGlyphRule)classRules[iRule];
                        var ruleInput = rule.Inputs;
                        rulePass = true;
                        for (var i = 1; i < ruleInput.Length; i++)
                        {
                            while (true)
                            {
                                if (gi == null || gi.GSubRunStart)
                                    rulePass = false;
                                else if (CheckLookupFlags(gi, lookup))
                                    break;
                                else
                                {
                                    gi = gi.NextGlyph;
                                    continue;
                                }
                                break;
                            }
                            if (!rulePass)
                                break;
                            // Input positions after the first are classified with the same Input
                            // table that chose the rule set.
                            i2 = classTable.GetIndex(gi.GlyphIndex);
                            var iClass = i2 < 0 ? 0 : classTable.GetClass(i2);
                            if (iClass != ruleInput[i])
                            {
                                rulePass = false;
                                break;
                            }
                            gi = gi.NextGlyph;
                        }
                        if (rulePass)
                        {
                            var giCurtail = gi;
                            var ruleLookahead = rule.Lookahead;
                            for (var i = 0; i < ruleLookahead.Length; i++)
                            {
                                while (true)
                                {
                                    if (gi == null || gi.GSubRunStart)
                                        rulePass = false;
                                    else if (CheckLookupFlags(gi, lookup))
                                        break;
                                    else
                                    {
                                        gi = gi.NextGlyph;
                                        continue;
                                    }
                                    break;
                                }
                                if (!rulePass)
                                    break;
                                // Lookahead glyphs are classified with the subtable's Lookahead
                                // class table, not with Input.
                                i2 = substChained.Lookahead.GetIndex(gi.GlyphIndex);
                                var iClass = i2 < 0 ? 0 : substChained.Lookahead.GetClass(i2);
                                if (iClass != ruleLookahead[i])
                                {
                                    rulePass = false;
                                    break;
                                }
                                gi = gi.NextGlyph;
                            }
                            if (rulePass)
                            {
                                gi = giPrev.GSubRunStart ? null : giPrev.PrevGlyph;
                                var ruleBacktrack = rule.Backtrack;
                                for (var i = 0; i < ruleBacktrack.Length; i++)
                                {
                                    while (true)
                                    {
                                        if (gi == null)
                                            rulePass = false;
                                        else if (CheckLookupFlags(gi, lookup))
                                            break;
                                        else if (gi.GSubRunStart)
                                            rulePass = false;
                                        else
                                        {
                                            gi = gi.PrevGlyph;
                                            continue;
                                        }
                                        break;
                                    }
                                    if (!rulePass)
                                        break;
                                    // Backtrack glyphs are likewise classified with the Backtrack
                                    // class table.
                                    i2 = substChained.Backtrack.GetIndex(gi.GlyphIndex);
                                    var iClass = i2 < 0 ? 0 : substChained.Backtrack.GetClass(i2);
                                    if (iClass != ruleBacktrack[i])
                                    {
                                        rulePass = false;
                                        break;
                                    }
                                    gi = gi.GSubRunStart ? null : gi.PrevGlyph;
                                }
                                if (rulePass)
                                {
                                    giCurrent = giCurtail;
                                    rules = rule.Lookups;
                                    break;
                                }
                            }
                        }
                    }
                    if (!rulePass)
                        continue;
                    break;
                }
                // Format 3 is a single rule with one coverage table per position instead of rule
                // sets.
                if (subst.SubstFormat == 3)
                {
                    var substChained = (ChainedContextualSubstitution3)subst;
                    var covs = substChained.Input;
                    // An empty input array cannot cover the first glyph, so the subtable is
                    // skipped.
                    if (covs.Length == 0 || !covs[0].Contains(giPrev.GlyphIndex))
                        continue;
                    gi = giPrev.NextGlyph;
                    var pass = true;
                    for (var i = 1; i < covs.Length; i++)
                    {
                        while (true)
                        {
                            if (gi == null || gi.GSubRunStart)
                                pass = false;
                            else if (CheckLookupFlags(gi, lookup))
                                break;
                            else
                            {
                                gi = gi.NextGlyph;
                                continue;
                            }
                            break;
                        }
                        if (!pass)
                            break;
                        if (!covs[i].Contains(gi.GlyphIndex))
                        {
                            pass = false;
                            break;
                        }
                        gi = gi.NextGlyph;
                    }
                    if (pass)
                    {
                        var giCurtail = gi;
                        var lookahead = substChained.Lookahead;
                        for (var i = 0; i < lookahead.Length; i++)
                        {
                            while (true)
                            {
                                if (gi == null || gi.GSubRunStart)
                                    pass = false;
                                else if (CheckLookupFlags(gi, lookup))
                                    break;
                                else
                                {
                                    gi = gi.NextGlyph;
                                    continue;
                                }
                                break;
                            }
                            if (!pass)
                                break;
                            if (!lookahead[i].Contains(gi.GlyphIndex))
                            {
                                pass = false;
                                break;
                            }
                            gi = gi.NextGlyph;
                        }
                        if (pass)
                        {
                            gi = giPrev.GSubRunStart ? null : giPrev.PrevGlyph;
                            var backtrack = substChained.Backtrack;
                            for (var i = 0; i < backtrack.Length; i++)
                            {
                                while (true)
                                {
                                    if (gi == null)
                                        pass = false;
                                    else if (CheckLookupFlags(gi, lookup))
                                        break;
                                    else if (gi.GSubRunStart)
                                        pass = false;
                                    else
                                    {
                                        gi = gi.PrevGlyph;
                                        continue;
                                    }
                                    break;
                                }
                                if (!pass)
                                    break;
                                if (!backtrack[i].Contains(gi.GlyphIndex))
                                {
                                    pass = false;
                                    break;
                                }
                                gi = gi.GSubRunStart ? null : gi.PrevGlyph;
                            }
                            if (pass)
                            {
                                giCurrent = giCurtail;
                                rules = substChained.Lookups;
                                break;
                            }
                        }
                    }
                    if (!pass)
                        continue;
                    break;
                }
            }

            // Nested lookups run only after matching has finished. Each one relocates its target
            // by walking from giPrev, so it sees the chain as left by the lookups applied before
            // it.
            if (rules != null)
            {
                for (var iRule = 0; iRule < rules.Length; iRule++)
                {
                    var rule = rules[iRule];
                    gi = giPrev;
                    // SequenceIndex counts input positions, not chain links: each step moves one
                    // glyph and then past any glyphs CheckLookupFlags rejects. Example:
                    // SequenceIndex 2 over A, mark, B, C lands on C. The walk has no end-of-chain
                    // test, so SequenceIndex must lie within the matched input.
                    for (var i = 0; i < rule.SequenceIndex; i++)
                    {
                        gi = gi.NextGlyph;
                        while (!CheckLookupFlags(gi, lookup))
                        {
                            gi = gi.NextGlyph;
                        }
                    }
                    // The nested lookup receives the same altParam. Its return value is not used,
                    // because giCurrent was fixed before any nested lookup ran.
                    ApplyGSubLookup(gi, _gsubLookups[rule.LookupIndex], altParam);
                }
            }
            return giCurrent;
        }

        /// <summary>
        /// Applies a reverse-chaining single substitution at gi. If a subtable covers the glyph and
        /// its lookahead and backtrack coverages match, the glyph id is replaced in place. Unlike
        /// the other substitution helpers, it returns gi itself whether or not anything matched.
        /// </summary>
        GlyphInfo ApplyReverseChainedSingle(GlyphInfo gi, GSubLookup lookup)
        {
            var giPrev = gi;
            for (var iSubst = 0; iSubst < lookup.Substitutions.Count; iSubst++)
            {
                // Subtables of any other type are skipped.
                var subst = lookup.Substitutions[iSubst] as ReverseChainingContextSingleSubstitution;
                if (subst == null)
                    continue;
                // The coverage index is also the index into Glyphs for the replacement glyph.
                var i = subst.Coverage.IndexOf(giPrev.GlyphIndex);
                if (i < 0)
                    continue;
                var pass = true;

                // There is no input sequence beyond the covered glyph, so lookahead starts at the
                // very next glyph.
                gi = giPrev.NextGlyph;
                var lookahead = subst.Lookahead;
                for (var j = 0; j < lookahead.Length; j++)
                {
                    while (true)
                    {
                        if (gi == null || gi.GSubRunStart)
                            pass = false;
                        else if (CheckLookupFlags(gi, lookup))
                            break;
                        else
                        {
                            gi = gi.NextGlyph;
                            continue;
                        }
                        break;
                    }
                    if (!pass)
                        break;
                    if (!lookahead[j].Contains(gi.GlyphIndex))
                    {
                        pass = false;
                        break;
                    }
                    gi = gi.NextGlyph;
                }
                if (pass)
                {
                    gi = giPrev.GSubRunStart ? null : giPrev.PrevGlyph;
                    var backtrack = subst.Backtrack;
                    for (var j = 0; j < backtrack.Length; j++)
                    {
                        while (true)
                        {
                            if (gi == null)
                                pass = false;
                            else if (CheckLookupFlags(gi, lookup))
                                break;
                            else if (gi.GSubRunStart)
                                pass = false;
                            else
                            {
                                gi = gi.PrevGlyph;
                                continue;
                            }
                            break;
                        }
                        if (!pass)
                            break;
                        if (!backtrack[j].Contains(gi.GlyphIndex))
                        {
                            pass = false;
                            break;
                        }
                        gi = gi.GSubRunStart ? null : gi.PrevGlyph;
                    }
                    if (pass)
                    {
                        // The substitute glyph may fall in another glyph class, so its stored
                        // class is refreshed from _classDefs before later lookups test flags
                        // against it.
                        giPrev.GlyphIndex = subst.Glyphs[i];
                        UpdateGlyphClass(_classDefs, giPrev);
                        break;
                    }
                }
            }
            return giPrev;
        }

        /// <summary>
        /// Chooses the GPOS language-system table for a script tag and the format's language. It
        /// falls back to the DFLT script and then to the script's default LangSys. It returns null
        /// when the font has no GPOS scripts, or when neither the script nor DFLT is present.
        /// </summary>
        LangSysTable GetGPosLangSys(TextFormat format, ScriptTag scTag)
        {
            if (_gposScripts == null)
                return null;

            ScriptTable script = null;
            ScriptTable defaultScript = null;

            var scripts = _gposScripts;
            if (scripts.Length > 0)
            {
                var i = 0;
                // DFLT is recognised only as the first entry of the script list, and the search
                // for scTag starts after it.
                if (scripts[0].Tag == ScriptTag.DFLT)
                {
                    defaultScript = scripts[0];
                    i = 1;
                }
                for (; i < scripts.Length; i++)
                {
                    var s = scripts[i];
                    if (s.Tag == scTag)
                    {
                        script = s;
                        break;
                    }
                }
            }
            if (script == null)
            {
                if (defaultScript == null)
                    return null;
                script = defaultScript;
            }
            var language = format.Language;
            LangSysTable langSys = null;
            foreach (var l in script.LangSysList)
            {
                // The format's language is cast directly to a LanguageTag for the comparison.
                if (l.Tag == (LanguageTag)language)
                {
                    langSys = l;
                    break;
                }
            }
            // The result can still be null if the chosen script has no default LangSys.
            return langSys ?? script.DefaultLangSys;
        }

        /// <summary>
        /// Prepares every glyph for positioning, one grapheme cluster at a time. It merges
        /// code-point flags, copies the first code point's format and script to the rest of the
        /// cluster, marks GPOS run starts with their LangSys, and sets base advances and zero
        /// placements.
        /// </summary>
        void PrepareForGPos()
        {
            var formats = _formats;
            var scts = _scTags;
            var cpFlags = _cpFlags;

            // These flags are taken from the cluster's first code point and ORed onto every later
            // code point of the cluster.
            const CodePointFlags keepFlags =
                CodePointFlags.Sideways |
                CodePointFlags.UprightIfTransformed |
                CodePointFlags.Whitespace |
                CodePointFlags.Tabulation |
                CodePointFlags.InlineObject |
                CodePointFlags.SoftHyphen |
                CodePointFlags.Narrow |
                CodePointFlags.Wide;
            // startFlags is ANDed into every code point except the cluster's last. mainFlags keeps
            // part of each later code point's own flags before the first code point's kept flags
            // are added.
            const CodePointFlags startFlags = (CodePointFlags)0xFCFF;
            const CodePointFlags mainFlags = (CodePointFlags)0x3F02;
            var kfDefault = GlyphFlags.None;
            // State carried from one cluster to the next to find where a new run must start: the
            // sideways state, the advance flags, the script tag, the language and the last
            // LangSys.
            var sdPrev = false;
            var kfPrev = kfDefault;
            var lang = 0;
            LangSysTable langSysPrev = null;
            ScriptTag scTagPrev = ScriptTag.DFLT;
            Language languagePrev = Language.Default;

            // With lang at 0 the first branch is not taken, so the orientation is 2 for
            // right-to-left text and 0 otherwise. It is stored as BidiLevel on upright vertical
            // glyphs below.
            var charOrientation = (byte)(
                lang != 0 ? 1
                : _rightToLeft ? 2
                : 0);

            for (var cpIndex = 0; cpIndex < _cpCount;)
            {
                var gi = _clusterMap[cpIndex];
                var flags = cpFlags[cpIndex] & keepFlags;
                var format = formats[cpIndex];
                var sct = scts[cpIndex];
                // A cluster covers the glyph's own extra code points, then absorbs following code
                // points until one carries GraphemeStart, stepping by each mapped glyph's
                // ExtraCodePointCount. Example: cpIndex 0 with one extra code point gives 2; if
                // code point 2 lacks GraphemeStart and its glyph has one extra, the index becomes
                // 4, and it stops there if code point 4 has GraphemeStart.
                var nextCPIndex = cpIndex + 1 + gi.ExtraCodePointCount;
                while (nextCPIndex < _cpCount && (cpFlags[nextCPIndex] & CodePointFlags.GraphemeStart) == 0)
                {
                    nextCPIndex += _clusterMap[nextCPIndex].ExtraCodePointCount + 1;
                }
                var lastCPIndex = nextCPIndex - 1;
                // Code points after the first inherit the first one's format and script tag, so
                // the whole cluster falls into one run.
                for (var i = cpIndex; i < nextCPIndex; i++)
                {
                    var fs = cpFlags[i];
                    if (i > cpIndex)
                    {
                        fs = fs & mainFlags | flags;
                        formats[i] = format;
                        scts[i] = sct;
                    }
                    if (i < lastCPIndex)
                        fs &= startFlags;
                    cpFlags[i] = fs;
                }

                var letterSpacing = 0f;

                var advanceFlags = kfDefault;

                // Sideways comes from the first code point's kept flags and applies to every glyph
                // of the cluster.
                var sideways = (flags & CodePointFlags.Sideways) != 0;


                // Tab glyphs neither start runs nor get extra spacing; for them letterSpacing
                // stays 0.
                if (!gi.IsTab)
                {
                    // A change of sideways state starts a run that also breaks the GPOS context,
                    // so pair adjustments and kerning do not join glyphs across it. Because sdPrev
                    // starts false, the first cluster is marked here only when it is sideways.
                    if (sdPrev != sideways || kfPrev != advanceFlags)
                    {
                        sdPrev = sideways;
                        kfPrev = advanceFlags;
                        gi.Flags |= GlyphFlags.RunStart | GlyphFlags.GPosRunStart | GlyphFlags.BreakGPosContext;
                    }
                    // The LangSys is looked up only when a run already starts here or when the
                    // script or language changes. A run start is then recorded only if the LangSys
                    // differs from the previous one, so neighbouring scripts that share one table
                    // stay in one run.
                    if (gi.GPosRunStart || sct != scTagPrev || format.Language != languagePrev)
                    {
                        scTagPrev = sct;
                        languagePrev = format.Language;
                        var langSys = GetGPosLangSys(format, sct);
                        if (gi.GPosRunStart || langSysPrev != langSys)
                        {
                            langSysPrev = langSys;
                            gi.Flags |= GlyphFlags.GPosRunStart;
                            // LangSys is stored only on run-start glyphs; ApplyGPos reads it from
                            // the first glyph of each run.
                            gi.LangSys = langSys;
                        }
                    }

                    // Extra advance comes from the format's glyph advance factor, scaled by the
                    // average character width. Example: a factor of 1.1 with AveCharWidth 500 adds
                    // 50 units to each advancing glyph.
                    letterSpacing = (format.GlyphAdvanceFactor - 1f) * AveCharWidth;
                    // When the format asks for bold that the font itself lacks, a fraction of the
                    // em is added as well.
                    if (format.FontBold && !FontBold)
                    {
                        letterSpacing += BoldFontAddAdvanceFactor * _unitsPerEm;
                    }
                }

                // Visits every glyph whose code point lies inside this cluster, starting from the
                // glyph the cluster map gives for its first code point.
                do
                {
                    var newFlags = gi.Flags;
                    newFlags |= advanceFlags;
                    var newGlyphAdvance = 0;
                    // Horizontal text, and sideways glyphs in vertical text, use the advance
                    // width; other vertical glyphs use the advance height.
                    if (!_verticalDirection | sideways)
                    {
                        if (sideways)
                            newFlags |= GlyphFlags.Sideways;
                        // Glyphs flagged NoAdvance keep an advance of 0.
                        if ((newFlags & GlyphFlags.NoAdvance) == 0)
                            newGlyphAdvance = GetAdvanceWidth(gi.GlyphIndex);
                    }
                    else
                    {
                        newFlags |= GlyphFlags.Vertical;
                        // A vertical glyph without an advance is flagged for the ideographic
                        // baseline instead.
                        if ((newFlags & GlyphFlags.NoAdvance) == 0)
                            newGlyphAdvance = GetAdvanceHeight(gi.GlyphIndex);
                        else
                            newFlags |= GlyphFlags.IdeographicBaseline;
                        gi.BidiLevel = charOrientation;
                    }
                    // Spacing is added only to positive advances, and the sum is rounded half up
                    // by truncation. Example: 1000 + 49.7 + 0.5 = 1050.2, which becomes 1050. Zero
                    // advances stay at 0.
                    if (newGlyphAdvance > 0)
                        newGlyphAdvance = (int)(letterSpacing + newGlyphAdvance + 0.5f);

                    gi.Flags = newFlags;
                    gi.GlyphAdvance = newGlyphAdvance;
                    // Placements are reset so that the positioning pass starts from zero offsets.
                    gi.XPlacement = 0;
                    gi.YPlacement = 0;
                    gi = gi.NextGlyph;
                } while (gi != null && gi.CodePointIndex < nextCPIndex);

                // Every code point of the cluster was handled through its glyphs, so the loop
                // jumps to the next cluster.
                cpIndex = nextCPIndex;
            }
        }

        /// <summary>
        /// Applies legacy kerning from the first kern table to adjacent glyph pairs from giStart up
        /// to giNext. Each pair's value is added to the left glyph's advance, and also to its
        /// XPlacement when that glyph is right-to-left. Pairs where either glyph has NoKerning are
        /// skipped.
        /// </summary>
        void ApplyKern(GlyphInfo giStart, GlyphInfo giNext)
        {
            var kerns = _kerns;
            if (kerns == null || kerns.Length == 0)
                return;
            var kern = kerns[0];
            var gi0 = giStart;
            // The loop normally stops before giNext. When giNext exists and does not break the
            // GPOS context, the pair formed by the run's last glyph and giNext is kerned too, and
            // the check below then ends the loop. With giNext null, the loop runs to the end of
            // the chain.
            for (var gi1 = giStart.NextGlyph; gi1 != giNext || (giNext != null && !giNext.BreakGPosContext); gi1 = gi1.NextGlyph)
            {
                var index = kern.IndexOfPair(gi0.GlyphIndex, gi1.GlyphIndex);
                if (index >= 0 && !gi0.NoKerning && !gi1.NoKerning)
                {
                    var value = kern.KerningValues[index];
                    gi0.GlyphAdvance += value;
                    if (gi0.RightToLeft)
                        gi0.XPlacement += value;
                }
                // Reaching giNext here means the pair that crosses into the next run has just been
                // handled.
                if (gi1 == giNext)
                    break;
                gi0 = gi1;
            }
        }

        /// <summary>
        /// Builds the set of GPOS lookup indices for one run from the features its LangSys lists
        /// and the feature tags enabled for this format and orientation. It returns null when no
        /// selected feature has lookups. applyKern is set when kerning is wanted but the LangSys
        /// has no kern lookups, so the kern table is used instead. langSys must not be null.
        /// </summary>
        HashSet<int> PrepareGPosLookups(TextFormat format, LangSysTable langSys, bool sideways, out bool applyKern)
        {
            var featureIndices = langSys.FeatureIndices;
            var features = _gposFeatures;

            applyKern = false;

            // Mark-positioning features are always selected, whatever the orientation.
            var gposFeatureTags = new HashSet<FeatureTag>
            {
                FeatureTag.abvm,
                FeatureTag.blwm,
                FeatureTag.mark,
                FeatureTag.mkmk
            };
            // Horizontal or sideways text gets cursive attachment. It also gets kern, except for a
            // GDI vertical font whose LangSys tag is 0.
            if (!_verticalDirection || sideways)
            {
                gposFeatureTags.Add(FeatureTag.curs);

                if (!format.Font.GdiVerticalFont || langSys.Tag != 0)
                {
                    gposFeatureTags.Add(FeatureTag.kern);
                }
            }
            else
            {
                // Upright vertical text uses the vertical alternates and vertical kerning features
                // instead.
                gposFeatureTags.Add(FeatureTag.valt);
                gposFeatureTags.Add(FeatureTag.vkrn);
            }

            // 言語テーブルに指定されている必須機能
            if (langSys.ReqFeatureIndex >= 0 && langSys.ReqFeatureIndex < features.Length)
                gposFeatureTags.Add(features[langSys.ReqFeatureIndex].Tag);

            // 書式で機能指定
            var fontFeatures = format.FontFeatures;
            // Entries are applied in array order, so a later entry for the same tag overrides an
            // earlier one; null entries are ignored.
            if (fontFeatures != null)
            {
                for (var i = 0; i < fontFeatures.Length; i++)
                {
                    var feature = fontFeatures[i];
                    if (feature != null)
                    {
                        if (feature.Enabled)
                            gposFeatureTags.Add(feature.FeatureTag);
                        else
                            gposFeatureTags.Remove(feature.FeatureTag);
                    }
                }
            }

            var hasKern = gposFeatureTags.Contains(FeatureTag.kern);
            var hasVKrn = gposFeatureTags.Contains(FeatureTag.vkrn);
            // Whether kerning lookups exist is decided from this LangSys's own feature list,
            // ignoring feature indices that are out of range.
            if (hasKern || hasVKrn)
            {
                var hasKernLookups = false;
                var hasVKernLookups = false;
                for (var i = 0; i < featureIndices.Length; i++)
                {
                    var index = featureIndices[i];
                    if (index >= features.Length)
                        continue;
                    var feature = features[index];
                    if (feature.Tag == FeatureTag.kern && feature.LookupIndices.Length != 0)
                        hasKernLookups = true;
                    else if (feature.Tag == FeatureTag.vkrn && feature.LookupIndices.Length != 0)
                        hasVKernLookups = true;
                }
                // vpal is added only together with vkrn lookups, and palt only together with kern
                // lookups. Both are added after the format's toggles, so the format's entries do
                // not remove them.
                if (hasVKernLookups && hasVKrn)
                    gposFeatureTags.Add(FeatureTag.vpal);
                if (hasKern)
                {
                    if (hasKernLookups)
                    {
                        gposFeatureTags.Add(FeatureTag.palt);
                    }
                    else
                    {
                        // プロポーショナルメトリクス専用機能は無いが、カーンならやってみる
                        applyKern = true;
                    }
                }
            }

            // The HashSet removes duplicate indices shared by several features; ApplyGPos later
            // applies them in lookup-list order.
            var lookupIndices = new HashSet<int>();
            var anyLookup = false;
            for (var i = 0; i < featureIndices.Length; i++)
            {
                var index = featureIndices[i];
                if (index >= features.Length)
                    continue;
                var feature = features[index];
                if (gposFeatureTags.Contains(feature.Tag))
                {
                    var featureLookupIndices = feature.LookupIndices;
                    for (var j = 0; j < featureLookupIndices.Length; j++)
                    {
                        lookupIndices.Add(featureLookupIndices[j]);
                        anyLookup = true;
                    }
                }
            }
            // anyLookup is true exactly when lookupIndices is non-empty.
            if (!anyLookup)
                return null;
            return lookupIndices;
        }

        /// <summary>
        /// Positions the glyph chain run by run; a run begins at the first glyph or at a
        /// GPosRunStart glyph and ends before the next one. Runs with a LangSys get their selected
        /// lookups in lookup-list order, each swept across the whole run, plus kern-table fallback
        /// when requested. Runs without a LangSys get only kern-table kerning, and only when they
        /// are not vertical.
        /// </summary>
        void ApplyGPos()
        {
            {
                GlyphInfo gi1;
                for (var gi0 = _clusterMap[0]; gi0 != null; gi0 = gi1)
                {
                    // gi1 becomes the first glyph of the next run, or null at the end of the
                    // chain.
                    gi1 = gi0.NextGlyph;
                    for (; gi1 != null && !gi1.GPosRunStart;
                        gi1 = gi1.NextGlyph) { }

                    var langSys = gi0.LangSys;
                    var format = _formats[gi0.CodePointIndex];
                    if (langSys != null)
                    {
                        // gi0.Sideways decides horizontal or vertical feature selection for the
                        // whole run.
                        var lookupIndices = PrepareGPosLookups(format, langSys, gi0.Sideways, out var applyKern);
                        if (applyKern)
                            ApplyKern(gi0, gi1);
                        if (lookupIndices != null)
                        {
                            var lookups = _gposLookups;
                            // Lookups run in lookup-list order, not in feature order.
                            for (var i = 0; i < lookups.Count; i++)
                            {
                                if (!lookupIndices.Contains(i))
                                    continue;
                                var lookup = lookups[i];
                                var gi = gi0;
                                // The sweep stops only when a handler returns exactly gi1, so each
                                // handler must land on gi1 rather than past it. For this reason
                                // ApplyPairAdjustment returns any run start it crossed.
                                do
                                {
                                    gi = ApplyGPosLookup(gi, lookup);
                                } while (gi != gi1);
                            }
                        }
                    }
                    else if (!gi0.Vertical)
                    {
                        // Without a LangSys, kerning is on by default. The last kern entry in the
                        // format's features decides, which is why the list is read from the end.
                        var applyKern = true;
                        var fontFeatures = format.FontFeatures;
                        if (fontFeatures != null)
                        {
                            for (var i = fontFeatures.Length - 1; i >= 0; i--)
                            {
                                var fontFeature = fontFeatures[i];
                                if (fontFeature != null && fontFeature.FeatureTag == FeatureTag.kern)
                                {
                                    applyKern = fontFeature.Enabled;
                                    break;
                                }
                            }
                        }
                        if (applyKern)
                            ApplyKern(gi0, gi1);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches one GPOS lookup at gi by lookup type when CheckLookupFlags accepts the glyph.
        /// Otherwise, or for an unhandled type, it simply moves to the next glyph. The returned
        /// glyph is where ApplyGPos continues its sweep.
        /// </summary>
        GlyphInfo ApplyGPosLookup(GlyphInfo gi, GPosLookup lookup)
        {
            var f = CheckLookupFlags(gi, lookup);
            if (f)
            {
                switch (lookup.Type)
                {
                    case GPosLookupType.SingleAdjustment:
                        gi = ApplySingleAdjustment(gi, lookup);
                        break;
                    case GPosLookupType.PairAdjustment:
                        gi = ApplyPairAdjustment(gi, lookup);
                        break;
                    case GPosLookupType.CursiveAttachment:
                        gi = ApplyCursiveAttachment(gi, lookup);
                        break;
                    case GPosLookupType.MarkToBaseAttachment:
                        gi = ApplyMarkToBaseAttachment(gi, lookup);
                        break;
                    case GPosLookupType.MarkToLigatureAttachment:
                        gi = ApplyMarkToLigatureAttachment(gi, lookup);
                        break;
                    case GPosLookupType.MarkToMarkAttachment:
                        gi = ApplyMarkToMarkAttachment(gi, lookup);
                        break;
                    case GPosLookupType.Contextual:
                        gi = ApplyGPosContextual(gi, lookup);
                        break;
                    case GPosLookupType.ChainingContextual:
                        gi = ApplyGPosChainingContextual(gi, lookup);
                        break;
                    default:
                        gi = gi.NextGlyph;
                        break;
                }
            }
            else
            {
                gi = gi.NextGlyph;
            }
            return gi;
        }
        /// <summary>
        /// Applies a single adjustment to gi from the first subtable whose coverage contains it.
        /// Format 1 uses one value record for all covered glyphs, and format 2 one record per
        /// coverage index. It always returns the next glyph.
        /// </summary>
        GlyphInfo ApplySingleAdjustment(GlyphInfo gi, GPosLookup lookup)
        {
            var glyphIndex = gi.GlyphIndex;
            foreach (var positioning in lookup.Positionings)
            {
                if (positioning.PosFormat == 1)
                {
                    var posFormat1 = (SingleAdjustmentPositioningFormat1)positioning;
                    if (!posFormat1.Coverage.Contains(glyphIndex))
                        continue;
                    gi.ApplyAdjustment(posFormat1.ValueRecord);
                    break;
                }
                else if (positioning.PosFormat == 2)
                {
                    var posFormat2 = (SingleAdjustmentPositioningFormat2)positioning;
                    var iValueRecord = posFormat2.Coverage.IndexOf(glyphIndex);
                    if (iValueRecord >= 0)
                    {
                        gi.ApplyAdjustment(posFormat2.ValueRecords[iValueRecord]);
                        break;
                    }
                }
            }
            return gi.NextGlyph;
        }
        /// <summary>
        /// Applies a pair adjustment with gi as the first glyph and the next glyph accepted by
        /// CheckLookupFlags as the second. It returns the first GPosRunStart crossed while
        /// searching, if there is one. Otherwise it returns the second glyph, or the glyph after it
        /// when the second glyph received its own value, or the glyph where the search stopped when
        /// no pair was found.
        /// </summary>
        GlyphInfo ApplyPairAdjustment(GlyphInfo gi, GPosLookup lookup)
        {
            var giNext = gi.NextGlyph;
            GlyphInfo giNextRunStart = null;
            var pass = true;
            while (true)
            {
                // A null or BreakGPosContext glyph ends the search with no pair, so adjustments
                // never join glyphs across a context break.
                if (giNext == null || giNext.BreakGPosContext)
                {
                    pass = false;
                    break;
                }
                // A plain run start does not block the pair. It is remembered so that the return
                // value never skips a run boundary that ApplyGPos uses as its stop point.
                if (giNext.GPosRunStart)
                {
                    if (giNextRunStart == null)
                        giNextRunStart = giNext;
                }
                if (CheckLookupFlags(giNext, lookup))
                    break;
                giNext = giNext.NextGlyph;
            }
            if (pass)
            {
                // Pairs where either glyph has NoKerning are left unchanged.
                if (!gi.NoKerning
                    && !giNext.NoKerning)
                {
                    var glyphIndex = gi.GlyphIndex;
                    foreach (var positioning in lookup.Positionings)
                    {
                        if (positioning.PosFormat == 1)
                        {
                            var posFormat1 = (PairAdjustmentPositioningFormat1)positioning;
                            var index1 = posFormat1.Coverage.IndexOf(glyphIndex);
                            if (index1 >= 0)
                            {
                                var pairSet = posFormat1.PairSets[index1];
                                var nextGlyphIndex = giNext.GlyphIndex;
                                // Pair-set entries are found by binary search, so they must be
                                // sorted by SecondGlyph.
                                int iMin = 0, iMax = pairSet.Length - 1;
                                var found = false;
                                while (iMin <= iMax)
                                {
                                    var iEntry = (iMin + iMax) >> 1;
                                    var secondGlyph = pairSet[iEntry].SecondGlyph;
                                    if (secondGlyph < nextGlyphIndex)
                                        iMin = iEntry + 1;
                                    else if (secondGlyph > nextGlyphIndex)
                                        iMax = iEntry - 1;
                                    else
                                    {
                                        var pair = pairSet[iEntry];
                                        gi.ApplyAdjustment(pair.Value1);
                                        // When the second glyph has its own value it is consumed:
                                        // the result moves past it, so it is not reused as the
                                        // first glyph of the next pair.
                                        if (pair.Value2 != null)
                                        {
                                            giNext.ApplyAdjustment(pair.Value2);
                                            giNext = giNext.NextGlyph;
                                        }
                                        found = true;
                                        break;
                                    }
                                }
                                // Only a found pair ends the subtable loop; a covered glyph with
                                // no matching second glyph lets later subtables try.
                                if (found)
                                    break;
                            }
                        }
                        else if (positioning.PosFormat == 2)
                        {
                            var posFormat2 = (PairAdjustmentPositioningFormat2)positioning;
                            if (posFormat2.Coverage.Contains(glyphIndex))
                            {
                                // Glyphs missing from a class table fall into class 0, and class
                                // numbers outside the ClassRecords bounds are clamped to 0.
                                // Example: class1 of 5 with three class records uses row 0.
                                var iClass1 = posFormat2.ClassDef1.GetIndex(glyphIndex);
                                var class1 = iClass1 < 0 ? 0 : posFormat2.ClassDef1.GetClass(iClass1);
                                class1 = class1 < posFormat2.ClassRecords.Length ? class1 : 0;
                                var iClass2 = posFormat2.ClassDef2.GetIndex(giNext.GlyphIndex);
                                var class2 = iClass2 < 0 ? 0 : posFormat2.ClassDef2.GetClass(iClass2);
                                class2 = class2 < posFormat2.ClassRecords[class1].Length ? class2 : 0;
                                var pair = posFormat2.ClassRecords[class1][class2];
                                gi.ApplyAdjustment(pair.Value1);
                                if (pair.Value2 != null)
                                {
                                    giNext.ApplyAdjustment(pair.Value2);
                                    giNext = giNext.NextGlyph;
                                }
                                // In format 2, a covered first glyph always ends the search,
                                // whatever values its class pair holds.
                                break;
                            }
                        }
                    }
                }
            }
            return giNextRunStart ?? giNext;
        }
    }
}
