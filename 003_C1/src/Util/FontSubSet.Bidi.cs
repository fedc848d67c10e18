/*
 * Runs the layout passes that work on FontSubSet's parallel per-code-point arrays: bidirectional
 * level resolution, script itemization, and the first mapping of code points to glyph records. The
 * bidi part assigns explicit embedding levels with a directional stack and compacts away explicit
 * formatting characters. It then splits each paragraph into isolating run sequences and applies
 * the weak, bracket, neutral and implicit rules to each one. The script part takes codes from
 * UCDTables, lets format-specified scripts win, settles ambiguous code points from grapheme,
 * neighbour and language context, and converts codes to tags. MapCodePointsToGlyphs reads the
 * resulting formats, levels, tags and flags to build a linked GlyphInfo chain whose flags mark
 * where runs begin. The instance methods share state through arrays indexed by code point position
 * up to _cpCount, so lowering _cpCount in RemoveEmbeddingFormatting changes the indexing that
 * later reads see.
 */
using System;
using System.Drawing;

namespace C1.Util
{
    public partial class FontSubSet
    {
        #region Bidi algorithm

        /// <summary>
        /// Assigns explicit embedding levels to the characters from startIndex up to endIndex and
        /// applies directional overrides to their classes. _directionalStack serves as the stack of
        /// embedding and isolate states, and it is restarted from the paragraph level on each call.
        /// Embedding initiators push entries and PDF pops them. Isolate initiators push entries
        /// flagged with IsolateStatus, and a PDI pops back through its isolate. Initiators that
        /// would exceed MaxEmbeddingDepth are counted instead of pushed, so that their terminators
        /// can be absorbed.
        /// </summary>
        private void ResolveParagraphLevels(
            int startIndex,  // in
            int endIndex     // in
            )
        {
            // Local copies of the array references; writes through bdClasses and bdLevels land in
            // _bdClasses and _bdLevels.
            BidiClass[] bdClasses = _bdClasses;
            byte[] bdLevels = _bdLevels;
            short[] directionalStack = _directionalStack;

            // The overflow counters track initiators that were not pushed, so that their matching
            // PDF or PDI is discarded instead of popping a valid entry. validIsolateCount tells a
            // PDI whether any isolate entry is open to pop.
            int overflowIsolateCount = 0;
            int overflowEmbeddingCount = 0;
            int validIsolateCount = 0;
            // Each stack entry packs an embedding level with override bits and an isolate flag,
            // which are read back through EmbeddingLevelMask, DirectionalOverrideMask and
            // IsolateStatus. top counts the live entries, so the current state is always at top -
            // 1.
            int top = 1;
            // The base entry holds the paragraph level, 1 for right-to-left and 0 otherwise, with
            // no override and no isolate flag. PDF cannot pop it because popping requires top >=
            // 2.
            directionalStack[0] = _rightToLeft ? (short)1 : (short)0;

            for (int i = startIndex; i < endIndex; ++i)
            {
                BidiClass cClass = bdClasses[i];
                switch (cClass)
                {
                    // Ordinary characters, including paragraph separators, take the current level.
                    // An active override replaces their class with L or R, so the later weak and
                    // neutral rules see a strong class.
                    default:
                        {
                            int state = directionalStack[top - 1];
                            bdLevels[i] = (byte)(state & EmbeddingLevelMask);
                            switch (state & DirectionalOverrideMask)
                            {
                                case LTR_DirectionalOverride:
                                    bdClasses[i] = BidiClass.L;
                                    break;

                                case RTL_DirectionalOverride:
                                    bdClasses[i] = BidiClass.R;
                                    break;
                            }
                        }
                        break;

                    // Embedding initiators get no level here, because RemoveEmbeddingFormatting
                    // drops RLE, LRE, RLO, LRO, PDF and BN entries. While an isolate overflow is
                    // pending, embedding initiators are ignored entirely.
                    case BidiClass.RLE:
                        if (overflowIsolateCount == 0)
                        {
                            int newLevel = directionalStack[top - 1] & EmbeddingLevelMask;
                            // Next odd level above the current one: 0 gives 1, 1 gives 3, and 2
                            // gives 3.
                            newLevel = ((newLevel + 1) & ~1) + 1;
                            // Once an embedding has overflowed, later ones also count as overflow
                            // even if their level would fit. Each later PDF then cancels one
                            // overflow before any real pop happens.
                            if (newLevel <= MaxEmbeddingDepth && overflowEmbeddingCount == 0)
                            {
                                directionalStack[top] = (short)newLevel;
                                ++top;
                            }
                            else
                            {
                                ++overflowEmbeddingCount;
                            }
                        }
                        break;

                    case BidiClass.LRE:
                        if (overflowIsolateCount == 0)
                        {
                            int newLevel = directionalStack[top - 1] & EmbeddingLevelMask;
                            // Next even level above the current one: 0 gives 2, 1 gives 2, and 2
                            // gives 4.
                            newLevel = (newLevel & ~1) + 2;
                            if (newLevel <= MaxEmbeddingDepth && overflowEmbeddingCount == 0)
                            {
                                directionalStack[top] = (short)newLevel;
                                ++top;
                            }
                            else
                            {
                                ++overflowEmbeddingCount;
                            }
                        }
                        break;

                    case BidiClass.RLO:
                        if (overflowIsolateCount == 0)
                        {
                            int newLevel = directionalStack[top - 1] & EmbeddingLevelMask;
                            newLevel = ((newLevel + 1) & ~1) + 1;
                            if (newLevel <= MaxEmbeddingDepth && overflowEmbeddingCount == 0)
                            {
                                // Same level rule as RLE, but the override bits force every
                                // character inside to class R until the matching PDF.
                                directionalStack[top] = (short)(newLevel | RTL_DirectionalOverride);
                                ++top;
                            }
                            else
                            {
                                ++overflowEmbeddingCount;
                            }
                        }
                        break;

                    case BidiClass.LRO:
                        if (overflowIsolateCount == 0)
                        {
                            int newLevel = directionalStack[top - 1] & EmbeddingLevelMask;
                            newLevel = (newLevel & ~1) + 2;
                            if (newLevel <= MaxEmbeddingDepth && overflowEmbeddingCount == 0)
                            {
                                // Same level rule as LRE, with override bits that force the
                                // enclosed characters to class L.
                                directionalStack[top] = (short)(newLevel | LTR_DirectionalOverride);
                                ++top;
                            }
                            else
                            {
                                ++overflowEmbeddingCount;
                            }
                        }
                        break;

                    // The isolate initiator belongs to the outer level and obeys the outer
                    // override. Its class and level are therefore set from the entry before the
                    // push, and only then is the new odd level computed.
                    case BidiClass.RLI:
                        {
                            int state = directionalStack[top - 1];
                            switch (state & DirectionalOverrideMask)
                            {
                                case LTR_DirectionalOverride:
                                    bdClasses[i] = BidiClass.L;
                                    break;

                                case RTL_DirectionalOverride:
                                    bdClasses[i] = BidiClass.R;
                                    break;
                            }
                            state &= EmbeddingLevelMask;
                            bdLevels[i] = (byte)state;
                            state = ((state + 1) & ~1) + 1;
                            // An isolate is pushed only when neither an isolate overflow nor an
                            // embedding overflow is pending. Otherwise overflowIsolateCount rises,
                            // so that the matching PDI is absorbed.
                            if (state <= MaxEmbeddingDepth && overflowIsolateCount == 0 && overflowEmbeddingCount == 0)
                            {
                                ++validIsolateCount;
                                directionalStack[top] = (short)(state | IsolateStatus);
                                ++top;
                            }
                            else
                            {
                                ++overflowIsolateCount;
                            }
                        }
                        break;

                    case BidiClass.LRI:
                        {
                            int state = directionalStack[top - 1];
                            switch (state & DirectionalOverrideMask)
                            {
                                case LTR_DirectionalOverride:
                                    bdClasses[i] = BidiClass.L;
                                    break;

                                case RTL_DirectionalOverride:
                                    bdClasses[i] = BidiClass.R;
                                    break;
                            }
                            state &= EmbeddingLevelMask;
                            bdLevels[i] = (byte)state;
                            state = (state & ~1) + 2;
                            if (state <= MaxEmbeddingDepth && overflowIsolateCount == 0 && overflowEmbeddingCount == 0)
                            {
                                ++validIsolateCount;
                                directionalStack[top] = (short)(state | IsolateStatus);
                                ++top;
                            }
                            else
                            {
                                ++overflowIsolateCount;
                            }
                        }
                        break;

                    // FSI scans from the next character towards its matching PDI to choose between
                    // RTL and LTR, and then behaves like RLI or LRI.
                    case BidiClass.FSI:
                        {
                            int state = directionalStack[top - 1];
                            switch (state & DirectionalOverrideMask)
                            {
                                case LTR_DirectionalOverride:
                                    bdClasses[i] = BidiClass.L;
                                    break;

                                case RTL_DirectionalOverride:
                                    bdClasses[i] = BidiClass.R;
                                    break;
                            }
                            state &= EmbeddingLevelMask;
                            bdLevels[i] = (byte)state;
                            if (FSIResolvedToRTL(i + 1, endIndex))
                            {
                                state = ((state + 1) & ~1) + 1;
                            }
                            else
                            {
                                state = (state & ~1) + 2;
                            }
                            if (state <= MaxEmbeddingDepth && overflowIsolateCount == 0 && overflowEmbeddingCount == 0)
                            {
                                ++validIsolateCount;
                                directionalStack[top] = (short)(state | IsolateStatus);
                                ++top;
                            }
                            else
                            {
                                ++overflowIsolateCount;
                            }
                        }
                        break;

                    // A PDI first closes an overflowed isolate if one is pending. Otherwise, when
                    // a valid isolate is open, it clears the embedding overflow and pops every
                    // embedding opened inside the isolate, together with the isolate entry itself.
                    case BidiClass.PDI:
                        if (overflowIsolateCount > 0)
                        {
                            --overflowIsolateCount;
                        }
                        else if (validIsolateCount > 0)
                        {
                            overflowEmbeddingCount = 0;
                            // After the first decrement, top indexes the last live entry, and the
                            // loop stops on the isolate entry. Because only the entries below top
                            // stay live, that isolate entry is popped as well. Example: stack
                            // [base, isolate level 2, embedding level 3] with top 3 ends with top
                            // 1.
                            --top;
                            while ((directionalStack[top] & IsolateStatus) == 0)
                            {
                                --top;
                            }
                            --validIsolateCount;
                        }
                        {
                            // The PDI, matched or not, takes the level and override of the state
                            // left after popping, so it sits at the level of its initiator.
                            int state = directionalStack[top - 1];
                            bdLevels[i] = (byte)(state & EmbeddingLevelMask);
                            switch (state & DirectionalOverrideMask)
                            {
                                case LTR_DirectionalOverride:
                                    bdClasses[i] = BidiClass.L;
                                    break;

                                case RTL_DirectionalOverride:
                                    bdClasses[i] = BidiClass.R;
                                    break;
                            }
                        }
                        break;

                    // PDF is ignored inside an overflowed isolate and cancels an overflowed
                    // embedding first. Otherwise it pops only an embedding entry, never an isolate
                    // entry or the base entry.
                    case BidiClass.PDF:
                        if (overflowIsolateCount > 0)
                        {
                            break;
                        }
                        if (overflowEmbeddingCount > 0)
                        {
                            --overflowEmbeddingCount;
                        }
                        else if (top >= 2 && (directionalStack[top - 1] & IsolateStatus) == 0)
                        {
                            --top;
                        }
                        break;

                    // BN keeps whatever level is already stored; RemoveEmbeddingFormatting drops
                    // BN entries.
                    case BidiClass.BN:
                        break;
                }
            }
        }

        /// <summary>
        /// Decides the direction of an FSI from the first strong character found between i and
        /// endIndex. Characters inside nested isolates are skipped by counting initiators and PDIs.
        /// A PDI at depth zero ends the FSI's own content and yields false. L and LRO give false,
        /// AL, R and RLO give true, and reaching endIndex gives false. Example: after the FSI come
        /// ON, LRI, R, PDI, AL. The R is nested and skipped, so AL decides and the result is true.
        /// </summary>
        private bool FSIResolvedToRTL(int i, int endIndex)
        {
            BidiClass[] bdClasses = _bdClasses;
            int isolateCount = 0;
            for (; i < endIndex; ++i)
            {
                BidiClass cc = bdClasses[i];
                if (isolateCount > 0)
                {
                    switch (cc)
                    {
                        case BidiClass.RLI:
                        case BidiClass.LRI:
                        case BidiClass.FSI:
                            ++isolateCount;
                            break;
                        case BidiClass.PDI:
                            --isolateCount;
                            break;
                    }
                }
                else switch (cc)
                    {
                        case BidiClass.L:
                        case BidiClass.LRO:
                        case BidiClass.PDI:
                            return false;

                        case BidiClass.AL:
                        case BidiClass.R:
                        case BidiClass.RLO:
                            return true;

                        case BidiClass.RLI:
                        case BidiClass.LRI:
                        case BidiClass.FSI:
                            ++isolateCount;
                            break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Compacts the code-point, format, class and level arrays in place by dropping RLE, LRE,
        /// RLO, LRO, PDF and BN entries, then sets _cpCount to the number kept. dst never passes
        /// src, so each copy reads an entry not yet overwritten. Other per-code-point arrays, such
        /// as _cpFlags or the script arrays, are not shifted, so values stored in them earlier
        /// would no longer line up. Example: classes L, RLE, R, PDF, L keep L, R, L, and _cpCount
        /// becomes 3.
        /// </summary>
        private void RemoveEmbeddingFormatting()
        {
            BidiClass[] bdClasses = _bdClasses;
            byte[] bdLevels = _bdLevels;
            int[] codePoints = _codePoints;
            TextFormat[] formats = _formats;
            int src = 0, dst = 0;
            for (; src < _cpCount; ++src)
            {
                switch (bdClasses[src])
                {
                    case BidiClass.RLE:
                    case BidiClass.LRE:
                    case BidiClass.RLO:
                    case BidiClass.LRO:
                    case BidiClass.PDF:
                    case BidiClass.BN:
                        break;
                    default:
                        if (src != dst)
                        {
                            codePoints[dst] = codePoints[src];
                            formats[dst] = formats[src];
                            bdClasses[dst] = bdClasses[src];
                            bdLevels[dst] = bdLevels[src];
                        }
                        ++dst;
                        break;
                }
            }
            _cpCount = dst;
        }

        /// <summary>
        /// Splits the text at class B entries and resolves each paragraph's isolating run
        /// sequences; the B entries themselves go into no sequence. The first sequence starts at
        /// the paragraph start. ResolveIsolatingRunSequence passes each index it covers to U.SetBit
        /// on _isolatingSequences, and later sequences start only at indices where U.GetBit on that
        /// array is false. Example with levels 0, 0, 1, 1, 0 and no isolates: the first call covers
        /// 0 and 1, index 2 starts a sequence over 2 and 3, and index 4 starts a third.
        /// </summary>
        private void ResolveImplicitBidiLevels()
        {
            var bdClasses = _bdClasses;
            var isolatingSequences = _isolatingSequences;
            // Cleared once for the whole text, so indices covered in one paragraph are never
            // restarted.
            U.ClearBits(isolatingSequences, _cpCount);

            int i = 0;
            int startIndex = 0;
            for (; i < _cpCount; ++i)
            {
                if (bdClasses[i] == BidiClass.B)
                {
                    if (startIndex < i)
                    {
                        ResolveIsolatingRunSequence(startIndex, i);
                        for (int j = startIndex + 1; j < i; ++j)
                        {
                            if (U.GetBit(isolatingSequences, j) == false)
                            {
                                ResolveIsolatingRunSequence(j, i);
                            }
                        }
                    }
                    startIndex = i + 1;
                }
            }
            // Text after the last B, or text with no B at all, forms a final paragraph that is
            // handled the same way.
            if (startIndex < i)
            {
                ResolveIsolatingRunSequence(startIndex, i);
                for (int j = startIndex + 1; j < i; ++j)
                {
                    if (U.GetBit(isolatingSequences, j) == false)
                    {
                        ResolveIsolatingRunSequence(j, i);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one isolating run sequence that starts at startIndex inside a paragraph ending
        /// at paragraphEnd. Member indices are first passed to U.SetBit on _activeSequence and
        /// _isolatingSequences. Every later step visits only indices for which U.GetBit on that
        /// list is true, so a sequence can skip over the inner levels of an isolate. The weak
        /// rules, bracket pairs, neutrals and implicit levels then follow in order, leaving
        /// resolved classes in _bdClasses and final levels in _bdLevels.
        /// </summary>
        private void ResolveIsolatingRunSequence(
            int startIndex,         // in
            int paragraphEnd        // in
            )
        {
            BidiClass[] bdClasses = _bdClasses;
            byte[] bdLevels = _bdLevels;
            uint[] isolatingSequences = _isolatingSequences;
            int nextIndex = paragraphEnd;
            uint[] list = _activeSequence;
            // Cleared only over the range this call can touch; nextIndex still equals paragraphEnd
            // at this point.
            U.ClearBits(list, startIndex, nextIndex);
            BidiClass sosClass = BidiClass.L;
            int curLevel = bdLevels[startIndex];
            // sos compares the run's level with the level of the index just before startIndex, or
            // with the paragraph level at the start of the text. The parity of the higher one
            // gives R for odd and L for even. Example: previous level 2 and current level 1 give
            // 2, so sos is L.
            int maxLevel = Math.Max(startIndex > 0 ? bdLevels[startIndex - 1] : _rightToLeft ? 1 : 0, curLevel);
            if ((maxLevel & 1) != 0)
            {
                sosClass = BidiClass.R;
            }
            {
                int paragraphEndMinusOne = nextIndex - 1;
                // Collects indices at curLevel until the level changes; the first index outside
                // the run becomes nextIndex.
                for (int i = startIndex; i <= paragraphEndMinusOne; ++i)
                {
                    if (bdLevels[i] != curLevel)
                    {
                        nextIndex = i;
                        break;
                    }
                    U.SetBit(list, i);
                    U.SetBit(isolatingSequences, i);
                    switch (bdClasses[i])
                    {
                        case BidiClass.LRI:
                        case BidiClass.RLI:
                        case BidiClass.FSI:
                            // An isolate initiator whose contents sit at a higher level makes the
                            // sequence jump to the first PDI back at curLevel and continue after
                            // it. nextIndex is reset to paragraphEnd so the outer loop can go on.
                            // Without such a PDI, nextIndex stays just past the initiator and the
                            // sequence ends there. Example: levels 0, 0 (LRI), 2, 2, 0 (PDI), 0
                            // give indices 0, 1, 4 and 5, and a later sequence takes 2 and 3.
                            if (i < paragraphEndMinusOne && bdLevels[i + 1] > curLevel)
                            {
                                nextIndex = i + 1;
                                for (; ; )
                                {
                                    ++i;
                                    if (bdClasses[i] == BidiClass.PDI && bdLevels[i] == curLevel)
                                    {
                                        U.SetBit(list, i);
                                        U.SetBit(isolatingSequences, i);
                                        nextIndex = paragraphEnd;
                                        break;
                                    }
                                    if (i >= paragraphEndMinusOne)
                                    {
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            BidiClass eosClass = BidiClass.L;
            // eos uses the level at nextIndex when it lies inside the text, and the paragraph
            // level otherwise. nextIndex can be the B that ended the paragraph, in which case B's
            // level decides.
            maxLevel = Math.Max(nextIndex < _cpCount ? bdLevels[nextIndex] : _rightToLeft ? 1 : 0, curLevel);
            if ((maxLevel & 1) != 0)
            {
                eosClass = BidiClass.R;
            }
            // Resolve NSMs [W1]
            BidiClass prevClass = sosClass;
            // prevClass follows each member's class after W1 has changed it, so a run of NSMs all
            // copy the class found before the run. sos stands in for the class before the first
            // member.
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    BidiClass cc = bdClasses[i];
                    if (cc == BidiClass.NSM)
                    {
                        // If the previous character is an isolate initiator or 
                        // PDI, it becomes ON, otherwise it takes the previous class
                        switch (prevClass)
                        {
                            case BidiClass.LRI:
                            case BidiClass.RLI:
                            case BidiClass.FSI:
                            case BidiClass.PDI:
                                cc = BidiClass.ON;
                                break;
                            default:
                                cc = prevClass;
                                break;
                        }
                        bdClasses[i] = cc;
                    }
                    prevClass = cc;
                    if (cc == BidiClass.EN)
                    {
                        // Resolve European numbers [W2]
                        for (int j = i - 1; j >= startIndex; --j)
                        {
                            // Searches backward through the sequence for the nearest R or L, which
                            // leaves the EN unchanged. A member whose class has underlying value
                            // zero found first turns the EN into AN. Reaching startIndex changes
                            // nothing.
                            if (U.GetBit(list, j))
                            {
                                // cc is reused for this search only after prevClass has been set,
                                // so the W1 tracking is not disturbed.
                                cc = bdClasses[j];
                                if (cc == BidiClass.R || cc == BidiClass.L)
                                {
                                    break;
                                }
                                if ((byte)cc == 0)
                                {
                                    bdClasses[i] = BidiClass.AN;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Resolve separators and terminators [W3-W6]
            BidiClass prevStrongClass = sosClass;
            // prevStrongClass takes the class of every member after its change here, not only
            // strong ones. ES, CS and ET therefore test the member directly before them in the
            // sequence.
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    BidiClass cc = bdClasses[i];
                    bool rule_applied = false;
                    switch (cc)
                    {
                        default:
                            break;

                        // AL becomes R here, after W2 has already used AL, so the later rules only
                        // need to handle R.
                        case BidiClass.AL:
                            cc = BidiClass.R;
                            rule_applied = true;
                            break;

                        // A single ES between two ENs becomes EN, as in 1+2. The look-ahead checks
                        // only the next member of the sequence, and any other ES becomes ON.
                        case BidiClass.ES:
                            if (prevStrongClass == BidiClass.EN)
                            {
                                for (int j = i + 1; j < nextIndex; ++j)
                                {
                                    if (U.GetBit(list, j))
                                    {
                                        if (bdClasses[j] != BidiClass.EN)
                                        {
                                            break;
                                        }
                                        cc = BidiClass.EN;
                                        rule_applied = true;
                                        break;
                                    }
                                }
                            }
                            if (!rule_applied)
                            {
                                cc = BidiClass.ON;
                                rule_applied = true;
                            }
                            break;

                        case BidiClass.CS:
                            // A single CS becomes EN between two ENs, or AN between two ANs, so
                            // 1,5 stays one number. Mixed types or a missing neighbour give ON.
                            if (prevStrongClass == BidiClass.EN || prevStrongClass == BidiClass.AN)
                            {
                                for (int j = i + 1; j < nextIndex; ++j)
                                {
                                    if (U.GetBit(list, j))
                                    {
                                        BidiClass tmp = bdClasses[j];
                                        if (tmp != prevStrongClass)
                                        {
                                            break;
                                        }
                                        cc = prevStrongClass;
                                        rule_applied = true;
                                        break;
                                    }
                                }
                            }
                            if (!rule_applied)
                            {
                                cc = BidiClass.ON;
                                rule_applied = true;
                            }
                            break;

                        // An ET after an EN becomes EN. Otherwise the ETs ahead are skipped up to
                        // the first member of another class, and an EN there makes this ET EN.
                        // Example: $$5 as ET, ET, EN. The first ET looks past the second and finds
                        // EN, and the second then follows the first, which is now EN. Any ET left
                        // unresolved becomes ON.
                        case BidiClass.ET:
                            if (prevStrongClass == BidiClass.EN)
                            {
                                cc = BidiClass.EN;
                                rule_applied = true;
                            }
                            else
                            {
                                for (int j = i + 1; j < nextIndex; ++j)
                                {
                                    if (U.GetBit(list, j))
                                    {
                                        BidiClass tmp = bdClasses[j];
                                        if (tmp == BidiClass.EN)
                                        {
                                            cc = BidiClass.EN;
                                            rule_applied = true;
                                        }
                                        if (tmp != BidiClass.ET)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!rule_applied)
                            {
                                cc = BidiClass.ON;
                                rule_applied = true;
                            }
                            break;
                    }

                    // Only classes a rule changed are written back; unchanged classes still become
                    // prevStrongClass.
                    if (rule_applied)
                    {
                        bdClasses[i] = cc;
                    }
                    prevStrongClass = cc;
                }
            }
            // Resolve ENs after L [W7]
            prevStrongClass = sosClass;
            // Here only R and L update prevStrongClass, starting from sos. An EN therefore becomes
            // L whenever the nearest strong class before it in the sequence is L, however many ENs
            // or neutrals lie between.
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    BidiClass cc = bdClasses[i];
                    if (cc == BidiClass.R || cc == BidiClass.L)
                    {
                        prevStrongClass = cc;
                    }
                    else if (cc == BidiClass.EN && prevStrongClass == BidiClass.L)
                    {
                        bdClasses[i] = BidiClass.L;
                    }
                }
            }

            // Bracket pairs are found after the weak rules, so the classes inside and before each
            // pair are already resolved. The list returns sorted by opening position.
            FillBracketList(startIndex, nextIndex);

            // Resolve NIs [N0]
            BidiClass eClass = (curLevel & 1) != 0 ? BidiClass.R : BidiClass.L;
            // eClass is the run's embedding direction, R for an odd level, and notEClass is its
            // opposite. EN and AN count as R in the bracket and neutral rules below.
            BidiClass notEClass = (curLevel & 1) == 0 ? BidiClass.R : BidiClass.L;
            // Pairs are handled in order of opening position, so classes set on an earlier pair
            // are seen by later pairs that look inside or before themselves.
            for (int k = 0; k < _bracketList.Count; ++k)
            {
                var pair = _bracketList[k];
                int opening = pair.OpeningBracketPos, closing = pair.ClosingBracketPos;
                bool eFound = false, notEFound = false;
                for (int i = opening + 1; i < closing; ++i)
                {
                    if (U.GetBit(list, i))
                    {
                        BidiClass cc = bdClasses[i];
                        switch (cc)
                        {
                            case BidiClass.EN:
                            case BidiClass.AN:
                                cc = BidiClass.R;
                                break;
                        }
                        // A strong class inside the pair that matches the embedding direction
                        // settles both brackets to eClass at once.
                        if (cc == eClass)
                        {
                            SetBracketClass(opening, nextIndex, eClass);
                            SetBracketClass(closing, nextIndex, eClass);
                            eFound = true;
                            break;
                        }
                        else if (cc == notEClass)
                        {
                            notEFound = true;
                        }
                    }
                }
                // When only the opposite direction appears inside, both brackets take the first
                // strong class found before the opening bracket, whichever it is, or sos if there
                // is none. A pair with no strong class inside keeps its classes for the neutral
                // pass. Example at level 0: R ( R ) gives R to both brackets.
                if (!eFound && notEFound)
                {
                    for (int i = opening - 1; i >= startIndex; --i)
                    {
                        if (U.GetBit(list, i))
                        {
                            BidiClass cc = bdClasses[i];
                            switch (cc)
                            {
                                case BidiClass.EN:
                                case BidiClass.AN:
                                    cc = BidiClass.R;
                                    break;
                            }
                            if (cc == notEClass || cc == eClass)
                            {
                                SetBracketClass(opening, nextIndex, cc);
                                SetBracketClass(closing, nextIndex, cc);
                                eFound = true;
                                break;
                            }
                        }
                    }
                    if (!eFound)
                    {
                        SetBracketClass(opening, nextIndex, sosClass);
                        SetBracketClass(closing, nextIndex, sosClass);
                    }
                }
            }
            // The neutral pass starts again from sos and tracks the last L or R, with EN and AN
            // counted as R.
            prevStrongClass = sosClass;
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    BidiClass cc = bdClasses[i];
                    switch (cc)
                    {
                        case BidiClass.EN:
                        case BidiClass.AN:
                            cc = BidiClass.R;
                            break;
                    }
                    if (cc == BidiClass.R || cc == BidiClass.L)
                    {
                        prevStrongClass = cc;
                    }
                    else
                    {
                        // Remaining NIs [N1]
                        bool leftRightFound = false;
                        // For a neutral at i, the next strong member j is found. If it matches the
                        // preceding strong class, the members between take that class; otherwise
                        // they take the embedding direction. i then jumps to j, which is strong,
                        // so the loop increment moves past it. Example at level 0: R, ON, R gives
                        // R to the ON, while L, ON, R gives it L from eClass.
                        for (int j = i + 1; j < nextIndex; ++j)
                        {
                            if (U.GetBit(list, j))
                            {
                                BidiClass tmp = bdClasses[j];
                                switch (tmp)
                                {
                                    case BidiClass.EN:
                                    case BidiClass.AN:
                                        tmp = BidiClass.R;
                                        break;
                                }
                                if (tmp == BidiClass.R || tmp == BidiClass.L)
                                {
                                    if (tmp != prevStrongClass)
                                    {
                                        prevStrongClass = eClass;
                                    }
                                    for (int k = i; k < j; ++k)
                                    {
                                        if (U.GetBit(list, k))
                                        {
                                            bdClasses[k] = prevStrongClass;
                                        }
                                    }
                                    prevStrongClass = tmp;
                                    leftRightFound = true;
                                    i = j;
                                    break;
                                }
                            }
                        }
                        // When no strong member follows, eos stands in for it. The rest of the
                        // sequence takes the preceding strong class if that equals eos, and the
                        // embedding direction otherwise. The loop then ends because nothing after
                        // i remains unresolved.
                        if (!leftRightFound)
                        {
                            if (prevStrongClass != eosClass)
                            {
                                prevStrongClass = eClass;
                            }
                            for (int k = i; k < nextIndex; ++k)
                            {
                                if (U.GetBit(list, k))
                                {
                                    bdClasses[k] = prevStrongClass;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // odd is true when curLevel is even. In that case R rises by one level and EN or AN by
            // two, while on an odd level L, EN and AN rise by one. Example: an AN ends at level 2
            // whether it started at level 0 or 1.
            bool odd = (curLevel & 1) == 0;
            // Resolving implicit levels [I1, I2]
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    BidiClass cc = bdClasses[i];
                    if (odd)
                    {
                        if (cc == BidiClass.R)
                        {
                            ++bdLevels[i];
                        }
                        else if (cc == BidiClass.EN || cc == BidiClass.AN)
                        {
                            bdLevels[i] += 2;
                        }
                    }
                    else if (cc == BidiClass.L || cc == BidiClass.EN || cc == BidiClass.AN)
                    {
                        ++bdLevels[i];
                    }
                }
            }
        }

        /// <summary>
        /// Gives the bracket at pos the class cl and extends it to the members directly after it
        /// whose code points UCDTables.IsNSM reports as NSM, stopping at the first member that is
        /// not. The code point is checked rather than the class, because W1 has already replaced
        /// the NSM classes in _bdClasses.
        /// </summary>
        private void SetBracketClass(int pos, int nextIndex, BidiClass cl)
        {
            var codePoints = _codePoints;
            var list = _activeSequence;
            _bdClasses[pos] = cl;
            for (int i = pos + 1; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    if (UCDTables.IsNSM(codePoints[i]) == false)
                    {
                        break;
                    }
                    _bdClasses[i] = cl;
                }
            }
        }

        /// <summary>
        /// Matches bracket pairs among the sequence members, using a stack of openers that stores
        /// each opener's paired code point from UCDTables.GetPairedBracket and its position. A
        /// closing bracket searches from the top for an opener whose stored code point equals it or
        /// its canonical equivalent. A match records the pair and discards that opener with
        /// everything above it. An unmatched closer is ignored. Example: ( [ ) ] pairs ( with ),
        /// drops [, and the final ] finds nothing.
        /// </summary>
        private void FillBracketList(int startIndex, int nextIndex)
        {
            var bracketStack = _bracketStack;
            var bracketList = _bracketList;
            var list = _activeSequence;
            var codePoints = _codePoints;
            int bracketStackPtr = 0;
            bracketList.Clear();
            for (int i = startIndex; i < nextIndex; ++i)
            {
                if (U.GetBit(list, i))
                {
                    int cp = codePoints[i];
                    int ret = UCDTables.GetPairedBracket(cp);
                    if (ret > 0)  // opening bracket
                    {
                        // When the stack is full, scanning stops and only the pairs found so far
                        // are kept.
                        if (bracketStackPtr == MaxBracketStackDepth)
                        {
                            break;
                        }
                        bracketStack[bracketStackPtr++] = new BracketStackItem
                        {
                            CodePoint = ret,
                            TextPos = i
                        };
                    }
                    else if (ret < 0)  // closing bracket
                    {
                        for (int j = bracketStackPtr - 1; j >= 0; --j)
                        {
                            var bss = bracketStack[j];
                            if (bss.CodePoint == cp || bss.CodePoint == UCDTables.GetCanonicalBracketEquivalent(cp))
                            {
                                bracketList.Add(new BracketListItem
                                {
                                    OpeningBracketPos = bss.TextPos,
                                    ClosingBracketPos = i
                                });
                                bracketStackPtr = j;
                                break;
                            }
                        }
                    }
                }
            }
            // Pairs are recorded in order of their closing bracket, and sorting restores the
            // opening order the N0 loop relies on. Example: ( [ ] ) records [ ] first but sorts (
            // ) first.
            bracketList.Sort(CompareBrackedListItems);
        }

        static private int CompareBrackedListItems(BracketListItem x, BracketListItem y)
        {
            // Both positions are array indices, so the subtraction cannot overflow and its sign
            // orders the items by opening position.
            return x.OpeningBracketPos - y.OpeningBracketPos;
        }

        #endregion

        #region Script Itemization report

        /// <summary>
        /// Fills _scCodes and _scExts for every code point with the values from UCDTables alone,
        /// before formats or context are taken into account.
        /// </summary>
        private void InitScriptCodes()
        {
            var scCodes = _scCodes;
            var codePoints = _codePoints;
            var scExts = _scExts;
            for (int lim = _cpCount, i = 0; i < lim; ++i)
            {
                int cp = codePoints[i];
                scCodes[i] = UCDTables.GetScriptCode(cp);
                scExts[i] = UCDTables.GetScriptExtension(cp);
            }
        }

        /// <summary>
        /// Replaces the table script code with one derived from the format's Script tag wherever
        /// that tag is not None. The last tag and its converted code are cached, so a stretch with
        /// the same tag calls TextFormat.ScriptCodeFromTag once. Code points with tag None keep
        /// their table code and leave the cache as it is.
        /// </summary>
        private void UpdateKnownScriptCodes()
        {
            int cpCount = _cpCount;
            var formats = _formats;
            ScriptTag prevScTag = ScriptTag.Unknown;
            ScriptCode prevScCode = ScriptCode.Unknown;
            var scCodes = _scCodes;
            for (int i = 0; i < cpCount; ++i)
            {
                ScriptTag scTag = formats[i].Script;
                if (scTag != ScriptTag.None)
                {
                    if (scTag != prevScTag)
                    {
                        prevScCode = TextFormat.ScriptCodeFromTag(scTag);
                        prevScTag = scTag;
                    }
                    scCodes[i] = prevScCode;
                }
            }
        }

        /// <summary>
        /// Replaces each Common, Inherited or Unknown script code with a concrete script taken from
        /// context, then gives every code point in a grapheme the code chosen for its first one.
        /// Each ambiguous grapheme start tries several sources in turn. First, a concrete code
        /// later in its grapheme. Second, the previous code point when no break follows it and the
        /// language matches, or a concrete code ahead up to the next break with the same language.
        /// Third, the same two checks with breaks ignored. Finally, its own extension list, then
        /// mainScCode.
        /// </summary>
        private void ResolveAmbiguousScriptCodes(ScriptCode[] scCodes, int length)
        {
            var cpFlags = _cpFlags;
            var scExts = _scExts;
            var formats = _formats;
            int i;
            ScriptCode mainScCode = ScriptCode.Unknown;
            // mainScCode becomes the first concrete script in the range; it serves as the
            // last-resort fallback below.
            for (i = 0; i < length; ++i)
            {
                ScriptCode scCode = scCodes[i];
                if (scCode != ScriptCode.Common && scCode != ScriptCode.Inherited && scCode != ScriptCode.Unknown)
                {
                    mainScCode = scCode;
                    break;
                }
            }
            // hasFixedScript is false only when no code in the range is concrete, so every
            // look-ahead for a concrete code is skipped because it could not succeed.
            bool hasFixedScript = true;
            if (mainScCode == ScriptCode.Unknown)
            {
                hasFixedScript = false;
                for (i = 0; i < length; ++i)
                {
                    // Only the first code point that has an extension list decides mainScCode,
                    // preferring Hani, then Deva, then the list's first entry. Latn is used when
                    // no code point has a list.
                    var extCodes = UCDTables.ExtensionToScriptCodes(scExts[i]);
                    if (extCodes != null)
                    {
                        if (IsAllowedScript(ScriptCode.Hani, extCodes))
                        {
                            mainScCode = ScriptCode.Hani;
                        }
                        else if (IsAllowedScript(ScriptCode.Deva, extCodes))
                        {
                            mainScCode = ScriptCode.Deva;
                        }
                        else
                        {
                            mainScCode = extCodes[0];
                        }
                        break;
                    }
                }
                if (mainScCode == ScriptCode.Unknown)
                {
                    mainScCode = ScriptCode.Latn;
                }
            }
            // Each pass handles one grapheme. i is its first code point, and the loop at the end
            // copies the result over the rest.
            for (i = 0; i < length;)
            {
                var lang = formats[i].Language;
                ScriptCode scCode = scCodes[i];
                if (scCode == ScriptCode.Common || scCode == ScriptCode.Inherited || scCode == ScriptCode.Unknown)
                {
                    bool found = false;
                    if (hasFixedScript)
                    {
                        for (int j = i + 1; j < length && (cpFlags[j] & CodePointFlags.GraphemeStart) == 0; ++j)
                        {
                            ScriptCode tmpScCode = scCodes[j];
                            if (tmpScCode != ScriptCode.Common && tmpScCode != ScriptCode.Inherited && tmpScCode != ScriptCode.Unknown)
                            {
                                scCode = tmpScCode;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        // scCodes[i - 1] is already resolved, because graphemes are processed left
                        // to right. With no break flag after it and the same language, the
                        // ambiguous character joins the previous script. Example: in a1 in one
                        // language, the digit takes Latn from the a.
                        if (i > 0 && (cpFlags[i - 1] & CodePointFlags.BreakAfterMask) == 0 && formats[i - 1].Language == lang)
                        {
                            scCode = scCodes[i - 1];
                            found = true;
                        }
                        else if (hasFixedScript)
                        {
                            // The break test uses cpFlags[j - 1], so the scan stops before the
                            // first code point that follows a break opportunity or changes
                            // language.
                            for (int j = i + 1; j < length && (cpFlags[j - 1] & CodePointFlags.BreakAfterMask) == 0 && formats[j].Language == lang; ++j)
                            {
                                ScriptCode tmpScCode = scCodes[j];
                                if (tmpScCode != ScriptCode.Common && tmpScCode != ScriptCode.Inherited && tmpScCode != ScriptCode.Unknown)
                                {
                                    scCode = tmpScCode;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!found)
                    {
                        // The same preference with break opportunities ignored, so a character at
                        // a word edge still follows a neighbour in the same language.
                        if (i > 0 && formats[i - 1].Language == lang)
                        {
                            scCode = scCodes[i - 1];
                            found = true;
                        }
                        else if (hasFixedScript)
                        {
                            for (int j = i + 1; j < length && formats[j].Language == lang; ++j)
                            {
                                ScriptCode tmpScCode = scCodes[j];
                                if (tmpScCode != ScriptCode.Common && tmpScCode != ScriptCode.Inherited && tmpScCode != ScriptCode.Unknown)
                                {
                                    scCode = tmpScCode;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!found)
                    {
                        // With no usable neighbour, the code point's own extension list decides,
                        // with Hani and Deva preferred over the first listed script. Without a
                        // list, the text-wide mainScCode is used.
                        var extCodes = UCDTables.ExtensionToScriptCodes(scExts[i]);
                        if (extCodes != null)
                        {
                            if (IsAllowedScript(ScriptCode.Hani, extCodes))
                            {
                                scCode = ScriptCode.Hani;
                            }
                            else if (IsAllowedScript(ScriptCode.Deva, extCodes))
                            {
                                scCode = ScriptCode.Deva;
                            }
                            else
                            {
                                scCode = extCodes[0];
                            }
                        }
                        else
                        {
                            scCode = mainScCode;
                        }
                    }
                }
                // The result is stored even for concrete codes, and the loop below copies it to
                // every following code point up to the next grapheme start. A grapheme therefore
                // never mixes scripts, and concrete codes inside it are overwritten as well.
                scCodes[i] = scCode;

                for (++i; i < length && (cpFlags[i] & CodePointFlags.GraphemeStart) == 0; ++i)
                {
                    scCodes[i] = scCode;
                }
            }
        }

        /// <summary>
        /// Linear membership test of sc in extCodes. extCodes must not be null, which both callers
        /// check first.
        /// </summary>
        private static bool IsAllowedScript(ScriptCode sc, ScriptCode[] extCodes)
        {
            for (int i = 0; i < extCodes.Length; ++i)
            {
                if (extCodes[i] == sc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts each resolved script code to a tag with TextFormat.ScriptTagFromCode, passing
        /// _useOldScriptTags through.
        /// </summary>
        private void ScriptCodesToTags()
        {
            var scTags = _scTags;
            var scCodes = _scCodes;
            int cpCount = _cpCount;
            bool useOldover = _useOldScriptTags;
            for (int i = 0; i < cpCount; ++i)
            {
                var tmp = TextFormat.ScriptTagFromCode(scCodes[i], useOldover);
                scTags[i] = tmp;
            }
        }

        /// <summary>
        /// Lets the format's explicit Script tag replace the derived tag wherever it is not None.
        /// Running ScriptCodesToTags after this would overwrite those tags again.
        /// </summary>
        private void UpdateKnownScriptTags()
        {
            int cpCount = _cpCount;
            var formats = _formats;
            var scTags = _scTags;
            for (int i = 0; i < cpCount; ++i)
            {
                ScriptTag scTag = formats[i].Script;
                if (scTag != ScriptTag.None)
                {
                    scTags[i] = scTag;
                }
            }
        }

        #endregion

        #region Glyph classification report

        /// <summary>
        /// Builds one GlyphInfo per code point and links the glyphs in order through PrevGlyph and
        /// NextGlyph. Variation selectors are the exception: they attach to the glyph before them.
        /// _clusterMap maps every code point index to its glyph, and _glyphCount counts the glyphs
        /// created. Flags on each glyph mark where a style run, GSub run, GPos run or GPos context
        /// break starts. They are decided by comparing format, script, bidi level, break and
        /// sideways flags with the cluster before. Index 0 is read without checking _cpCount, so at
        /// least one code point is expected.
        /// </summary>
        private void MapCodePointsToGlyphs()
        {
            var formats = _formats;
            var codePoints = _codePoints;
            var scTags = _scTags;
            var bdLevels = _bdLevels;
            var cpFlags = _cpFlags;
            int cp = codePoints[0];
            CodePointFlags cpFlag = cpFlags[0];
            // Tabs and inline objects get no language system and no glyph class update.
            bool isObjectOrTab = (cpFlag & (CodePointFlags.Tabulation | CodePointFlags.InlineObject)) != 0;
            TextFormat format = formats[0];
            ScriptTag scTag = scTags[0];
            LangSysTable langSys = null;
            if (!isObjectOrTab)
            {
                langSys = GetGSubLangSys(format, scTag);
            }
            // The first glyph opens every kind of run and starts its own cluster.
            var g0 = new GlyphInfo()
            {
                CodePointIndex = 0,
                BidiLevel = bdLevels[0],
                Flags = GlyphFlags.ClusterStart | GlyphFlags.RunStart |
                        GlyphFlags.GSubRunStart | GlyphFlags.GPosRunStart |
                        GlyphFlags.BreakGPosContext,
                LangSys = langSys
            };
            if ((cpFlag & CodePointFlags.Tabulation) != 0)
            {
                // A tab is shaped as the space glyph and flagged IsTab and NoAdvance.
                g0.GlyphIndex = GetMetrics(' ', _verticalDirection).Index;
                g0.Flags |= GlyphFlags.IsTab | GlyphFlags.NoAdvance;
            }
            byte bdLevel = g0.BidiLevel;
            GlyphClassDef[] classDefs = _classDefs;
            GlyphInfo markLigComp = null;
            bool ligComp = false;

            if (!isObjectOrTab)
            {
                UpdateGlyphClass(classDefs, g0, this, cp, ref markLigComp, ref ligComp);
            }

            // mustBreak and sidewaysIfNotTransformed describe the previous code point while the
            // loop examines the next one.
            bool mustBreak = (cpFlag & CodePointFlags.BreakAfterMask) == CodePointFlags.MustBreak;
            bool sidewaysIfNotTransformed = (cpFlag & CodePointFlags.SidewaysIfNotTransformed) == CodePointFlags.Sideways;
            _clusterMap[0] = g0;
            _glyphCount = 1;

            // i counts code points, not glyphs: _clusterMap is indexed by code point, while
            // _glyphCount grows only when a new glyph is made.
            for (int i = 1; i < _cpCount; ++i)
            {
                cp = codePoints[i];
                cpFlag = cpFlags[i];
                bool prevIsObjOrTab = isObjectOrTab;
                isObjectOrTab = (cpFlag & (CodePointFlags.Tabulation | CodePointFlags.InlineObject)) != 0;
                if (IsVariationSelector(cp) == false)
                {
                    bool diffGSubRun = false, diffGPosRun = false, diffBreakGPos = false, diffRun = false;
                    // A tab or object on either side breaks every kind of run, and the new format
                    // is taken without comparison. langSys is looked up only for ordinary text.
                    if (prevIsObjOrTab | isObjectOrTab)
                    {
                        diffGSubRun = true;
                        diffGPosRun = true;
                        diffBreakGPos = true;
                        diffRun = true;
                        format = formats[i];
                        langSys = null;
                        if (!isObjectOrTab)
                        {
                            classDefs = _classDefs;
                            scTag = scTags[i];
                            langSys = GetGSubLangSys(format, scTag);
                        }
                    }
                    else if ((cpFlag & CodePointFlags.GraphemeStart) == 0)
                    {
                        // Code points inside a grapheme are forced to the format, level and script
                        // of the cluster so far. This keeps a grapheme within one run, and because
                        // bdLevels[i] is overwritten, the level check below cannot split it.
                        formats[i] = format;
                        bdLevels[i] = bdLevel;
                        scTags[i] = scTag;
                    }
                    else
                    {
                        var newFormat = formats[i];
                        var newScTag = scTags[i];
                        // Comparing format references first skips all property comparisons while
                        // the same TextFormat object continues.
                        bool sameFormatObjAddr = ReferenceEquals(format, newFormat);
                        if (sameFormatObjAddr == false || scTag != newScTag)
                        {
                            var prevLangSys = langSys;
                            // The language system is looked up again only when the script, font or
                            // language changes; otherwise the current one is kept.
                            if (scTag != newScTag || format.Font != newFormat.Font || format.Language != newFormat.Language)
                            {
                                prevLangSys = GetGSubLangSys(newFormat, newScTag);
                            }
                            if (sameFormatObjAddr == false)
                            {
                                // Font, size, transverse offset or style differences set
                                // diffBreakGPos, which below restarts every kind of run.
                                // Decoration, colour or line gap differences start only a new GSub
                                // run and style run.
                                diffBreakGPos = format.Font != newFormat.Font || 
                                    format.FontSize != newFormat.FontSize ||
                                    format.FontSizeInGraphicUnits != newFormat.FontSizeInGraphicUnits ||
                                    format.TransverseOffset != newFormat.TransverseOffset ||
                                    format.FontStyle != newFormat.FontStyle;
                                if (format.TextDecorations != newFormat.TextDecorations ||
                                    format.ForeColor != newFormat.ForeColor ||
                                    format.BackColor != newFormat.BackColor ||
                                    !format.SameLineGap(newFormat.LineGap))
                                {
                                    diffGSubRun = true;
                                    diffRun = true;
                                }
                            }
                            if (diffBreakGPos)
                            {
                                langSys = prevLangSys;
                                diffGSubRun = true;
                                diffGPosRun = true;
                                diffRun = true;
                            }
                            else
                            {
                                // Without a positioning break, a different LangSysTable object
                                // still needs a new GSub run, and different font features need new
                                // GSub and GPos runs.
                                if (ReferenceEquals(langSys, prevLangSys) == false)
                                {
                                    langSys = prevLangSys;
                                    diffGSubRun = true;
                                }
                                if (FontFeature.SameFeatures(format.FontFeatures, newFormat.FontFeatures) == false)
                                {
                                    diffGSubRun = true;
                                    diffGPosRun = true;
                                }
                            }
                            format = newFormat;
                            classDefs = _classDefs;
                            scTag = newScTag;
                        }
                        // mustBreak still holds the flag of the previous code point here, so a
                        // mandatory break after it splits every run at this grapheme.
                        if (mustBreak)
                        {
                            diffGSubRun = true;
                            diffGPosRun = true;
                            diffBreakGPos = true;
                            diffRun = true;
                        }
                    }
                    var g1 = new GlyphInfo()
                    {
                        CodePointIndex = i,
                        BidiLevel = bdLevels[i],
                        Flags = GlyphFlags.ClusterStart
                    };
                    if ((cpFlag & CodePointFlags.Tabulation) != 0)
                    {
                        g1.GlyphIndex = GetMetrics(' ', false).Index;
                        g1.Flags |= GlyphFlags.IsTab | GlyphFlags.NoAdvance;
                    }
                    // mustBreak is updated only after the comparison above has used the previous
                    // value.
                    mustBreak = (cpFlag & CodePointFlags.BreakAfterMask) == CodePointFlags.MustBreak;
                    bool _sidewaysIfNotTransformed = (cpFlag & CodePointFlags.SidewaysIfNotTransformed) == CodePointFlags.Sideways;
                    // A change in the sideways flag starts a new GSub run only.
                    if (sidewaysIfNotTransformed != _sidewaysIfNotTransformed)
                    {
                        sidewaysIfNotTransformed = _sidewaysIfNotTransformed;
                        diffGSubRun = true;
                    }
                    // A bidi level change splits every kind of run, so no run spans two levels.
                    if (bdLevel != g1.BidiLevel)
                    {
                        bdLevel = g1.BidiLevel;
                        diffGSubRun = true;
                        diffGPosRun = true;
                        diffBreakGPos = true;
                        diffRun = true;
                    }

                    // UpdateGlyphClass runs for every ordinary code point. When it returns true
                    // and no GSub run starts here, BaseGlyph points at the previous glyph. If that
                    // glyph is marked MarkClass, BaseGlyph takes its BaseGlyph instead, so
                    // consecutive MarkClass glyphs carry the earlier one's base along.
                    if (isObjectOrTab == false &&
                        UpdateGlyphClass(classDefs, g1, this, cp, ref markLigComp, ref ligComp) && 
                        diffGSubRun == false)
                    {
                        g1.BaseGlyph = g0.MarkClass ? g0.BaseGlyph : g0;
                    }
                    // Only a glyph that starts a GSub run is given a LangSys.
                    if (diffGSubRun)
                    {
                        g1.Flags |= GlyphFlags.GSubRunStart;
                        g1.LangSys = langSys;
                    }
                    if (diffGPosRun)
                    {
                        g1.Flags |= GlyphFlags.GPosRunStart;
                    }
                    if (diffBreakGPos)
                    {
                        g1.Flags |= GlyphFlags.BreakGPosContext;
                    }
                    if (diffRun)
                    {
                        g1.Flags |= GlyphFlags.RunStart;
                    }
                    // The new glyph is appended to the chain and becomes the comparison point for
                    // the next code point.
                    _clusterMap[i] = g1;
                    g0.NextGlyph = g1;
                    g1.PrevGlyph = g0;
                    g0 = g1;
                    ++_glyphCount;
                }
                else
                {
                    // A glyph can absorb one variation selector; a second one after the same glyph
                    // throws FormatException.
                    if (g0.ExtraCodePointCount > 0)
                    {
                        throw new FormatException("Repeated variation selector");
                    }
                    // The selector maps to the previous glyph and takes the running format, level
                    // and script, so the per-code-point arrays agree within the cluster.
                    g0.ExtraCodePointCount = 1;
                    _clusterMap[i] = g0;
                    formats[i] = format;
                    bdLevels[i] = bdLevel;
                    scTags[i] = scTag;
                }
            }
        }

        /// <summary>
        /// Finds the GSub language system for the format's language under the script tag scTag in
        /// _gsubScripts. A DFLT script table is recognised only at index 0. There it is skipped
        /// during the search and kept as the fallback when no table carries scTag. With neither
        /// table present, the result is null. Within the chosen table, the first LangSys matching
        /// the format's Language wins; otherwise the table's DefaultLangSys is returned.
        /// </summary>
        private LangSysTable GetGSubLangSys(TextFormat format, ScriptTag scTag)
        {
            ScriptTable scTable = null;
            ScriptTable scDFLT = null;
            var tables = _gsubScripts;
            if (tables != null && tables.Length > 0)
            {
                int i = 0;
                if (tables[0].Tag == ScriptTag.DFLT)
                {
                    scDFLT = tables[0];
                    i = 1;
                }
                for (; i < tables.Length; ++i)
                {
                    var st = tables[i];
                    if (st.Tag == scTag)
                    {
                        scTable = st;
                        break;
                    }
                }
            }
            if (scTable == null)
            {
                if (scDFLT == null)
                {
                    return null;
                }
                scTable = scDFLT;
            }
            var lang = format.Language;
            LangSysTable langSys = null;
            foreach (var ls in scTable.LangSysList)
            {
                // Both tags are cast to ushort, so only their low 16 bits take part in the match.
                if ((ushort)ls.Tag == (ushort)lang)
                {
                    langSys = ls;
                    break;
                }
            }
            return langSys ?? scTable.DefaultLangSys;
        }

        #endregion
    }
}
