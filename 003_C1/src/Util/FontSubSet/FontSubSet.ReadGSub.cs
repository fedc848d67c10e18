using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        #region Read GSub subtables
        private void ReadSingleSubstitution(long offset, BinaryReader br)
        {
            // Each reader saves the position and restores it in finally, so the caller's walk over
            // subtable offsets goes on from where it was, even after an early return or a throw.
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                // Offsets inside a subtable count from its start. GetCoverage restores the
                // position, so the next field is read right after the coverage offset.
                CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                // Format 1 holds one signed delta for every covered glyph; format 2 holds one
                // substitute per coverage index. Other formats add nothing.
                if (format == 1)
                    AddLookup(new SingleSubstitution1(coverage, br.ReadInt16()));
                else if (format == 2)
                    AddLookup(new SingleSubstitution2(coverage, ReadGlyphs(br, br.ReadUInt16())));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private void ReadMutipleSubstitution(long offset, BinaryReader br)
        {
            ReadSequenceSubstitution(offset, br, false);
        }

        private void ReadAlternateSubstitution(long offset, BinaryReader br)
        {
            ReadSequenceSubstitution(offset, br, true);
        }

        /// <summary>
        /// Multiple and alternate substitutions share one layout: a coverage and one glyph
        /// sequence per coverage index.
        /// </summary>
        private void ReadSequenceSubstitution(long offset, BinaryReader br, bool alternate)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                // Only format 1 is read; any other format adds no substitution to the lookup.
                if (br.ReadUInt16() != 1)
                    return;
                CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                // The sequence count and offsets follow the coverage offset directly.
                ushort[][] sequences = ReadGlyphSequences(offset, br);
                if (alternate)
                    AddLookup(new AlternateSubstitution(coverage, sequences));
                else
                    AddLookup(new MultipleSubstitution(coverage, sequences));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private void ReadLigatureSubstitution(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;
                CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                // There is one ligature set per coverage index, in coverage order.
                int setCount = br.ReadUInt16();
                var sets = new Ligature[setCount][];
                for (int nSet = 0; nSet < setCount; nSet++)
                {
                    long setOffset = offset + br.ReadUInt16();
                    long oldPosition2 = br.BaseStream.Position;
                    br.BaseStream.Position = setOffset;
                    int ligatureCount = br.ReadUInt16();
                    var ligatures = new Ligature[ligatureCount];
                    for (int nLig = 0; nLig < ligatureCount; nLig++)
                    {
                        long ligOffset = setOffset + br.ReadUInt16();
                        long oldPosition3 = br.BaseStream.Position;
                        br.BaseStream.Position = ligOffset;
                        ushort ligGlyph = br.ReadUInt16();
                        int componentCount = br.ReadUInt16();
                        // The first component is the covered glyph; the table lists the others.
                        var components = new ushort[Math.Max(componentCount, 1)];
                        components[0] = coverage.GetGlyph(nSet);
                        for (int i = 1; i < componentCount; i++)
                            components[i] = br.ReadUInt16();
                        ligatures[nLig] = new Ligature(ligGlyph, components);
                        // Ligature offsets count from their set, while set offsets count from the
                        // subtable.
                        br.BaseStream.Position = oldPosition3;
                    }
                    sets[nSet] = ligatures;
                    br.BaseStream.Position = oldPosition2;
                }
                AddLookup(new LigatureSubstitution(coverage, sets));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private void ReadContextSubstitution(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                switch (format)
                {
                    case 1:
                        {
                            CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            // Passing the coverage makes the first input of each rule the covered
                            // glyph; format 2 passes null, so the set index is used as the first
                            // class.
                            AddLookup(new ContextualSubstitution1(coverage, ReadSubRuleSets(offset, br, coverage, false)));
                        }
                        break;
                    case 2:
                        {
                            CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            ClassTable classDef = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            AddLookup(new ContextualSubstitution2(coverage, classDef, ReadSubRuleSets(offset, br, null, false)));
                        }
                        break;
                    case 3:
                        {
                            // In format 3 both counts come before the coverage offsets, then the
                            // lookup records follow.
                            int glyphCount = br.ReadUInt16();
                            int substCount = br.ReadUInt16();
                            CoverageTable[] coverages = ReadCoverages(offset, br, glyphCount);
                            AddLookup(new ContextualSubstitution3(coverages, ReadRuleLookups(br, substCount)));
                        }
                        break;
                }
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private void ReadChainingContextSubstitution(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                switch (format)
                {
                    case 1:
                        {
                            CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            AddLookup(new ChainedContextualSubstitution1(coverage, ReadSubRuleSets(offset, br, coverage, true)));
                        }
                        break;
                    case 2:
                        {
                            CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            ClassTable backtrack = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            ClassTable input = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            ClassTable lookahead = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            AddLookup(new ChainedContextualSubstitution2(coverage, backtrack, input, lookahead,
                                ReadSubRuleSets(offset, br, null, true)));
                        }
                        break;
                    case 3:
                        {
                            // The fields are read in file order: backtrack, input and lookahead,
                            // each as a count then its offsets, then the lookup count and records.
                            CoverageTable[] backtrack = ReadCoverages(offset, br, br.ReadUInt16());
                            CoverageTable[] input = ReadCoverages(offset, br, br.ReadUInt16());
                            CoverageTable[] lookahead = ReadCoverages(offset, br, br.ReadUInt16());
                            AddLookup(new ChainedContextualSubstitution3(backtrack, input, lookahead,
                                ReadRuleLookups(br, br.ReadUInt16())));
                        }
                        break;
                }
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// The lookup takes the type of the subtable that the extension wraps, so that it is
        /// applied as that type.
        /// </summary>
        private void ReadExtensionSubstitution(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;
                GSubLookupType extType = (GSubLookupType)br.ReadUInt16();
                long extOffset = br.ReadUInt32();
                // AddLookup always appends to the last lookup, so the caller must add the lookup
                // before reading its subtables. Taking the wrapped type lets it be applied as that
                // type.
                _gsubLookups[_gsubLookups.Count - 1].Type = extType;
                // The 32-bit extension offset counts from this subtable, and the wrapped subtable
                // is added to the same lookup.
                ReadSubstitution(extType, offset + extOffset, br);
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private void ReadReverseChainingContextSingleSubstitution(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;
                CoverageTable coverage = GetCoverage(offset + br.ReadUInt16(), br);
                CoverageTable[] backtrack = ReadCoverages(offset, br, br.ReadUInt16());
                CoverageTable[] lookahead = ReadCoverages(offset, br, br.ReadUInt16());
                // There is one substitute glyph per coverage index.
                ushort[] glyphs = ReadGlyphs(br, br.ReadUInt16());
                AddLookup(new ReverseChainingContextSingleSubstitution(coverage, backtrack, lookahead, glyphs));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }
        #endregion

        #region Shared readers
        private void AddLookup(Substitution substitution)
        {
            // At least one lookup must already be in the list; otherwise index -1 throws.
            _gsubLookups[_gsubLookups.Count - 1].Substitutions.Add(substitution);
        }

        private void AddLookup(Positioning positioning)
        {
            _gposLookups[_gposLookups.Count - 1].Positionings.Add(positioning);
        }

        /// <summary>
        /// Reads a coverage table (format 1 glyph list or format 2 ranges) into its glyph list.
        /// </summary>
        private static CoverageTable GetCoverage(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                int count = br.ReadUInt16();
                if (format == 1)
                    return new CoverageTable(ReadGlyphs(br, count));

                // Any format other than 1 is read as ranges and expanded in order; e.g. ranges
                // 10-12 and 20-20 give [10, 11, 12, 20], so coverage index 3 is glyph 20.
                var glyphs = new System.Collections.Generic.List<ushort>();
                for (int i = 0; i < count; i++)
                {
                    int start = br.ReadUInt16();
                    int end = br.ReadUInt16();
                    // Because startCoverageIndex is ignored, the ranges must be listed in coverage
                    // order with no gaps in the indices.
                    br.ReadUInt16(); // startCoverageIndex: the ranges follow each other in order
                    for (int glyph = start; glyph <= end; glyph++)
                        glyphs.Add((ushort)glyph);
                }
                return new CoverageTable(glyphs.ToArray());
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads a class definition table; format 1 gives one range per glyph.
        /// </summary>
        private static ClassTable ReadClassDefTable(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                ushort[] starts, ends, classes;
                if (format == 1)
                {
                    int startGlyph = br.ReadUInt16();
                    int count = br.ReadUInt16();
                    starts = new ushort[count];
                    classes = ReadGlyphs(br, count);
                    for (int i = 0; i < count; i++)
                        starts[i] = (ushort)(startGlyph + i);
                    // In format 1 every glyph is a one-glyph range, and ends shares its array with
                    // starts; e.g. startGlyph 50 with 3 classes gives ranges 50, 51 and 52.
                    ends = starts;
                }
                else
                {
                    // An unknown format gives an empty table.
                    int count = format == 2 ? br.ReadUInt16() : 0;
                    starts = new ushort[count];
                    ends = new ushort[count];
                    classes = new ushort[count];
                    for (int i = 0; i < count; i++)
                    {
                        starts[i] = br.ReadUInt16();
                        ends[i] = br.ReadUInt16();
                        classes[i] = br.ReadUInt16();
                    }
                }
                return new ClassTable(starts, ends, classes);
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        private static ushort[] ReadGlyphs(BinaryReader br, int count)
        {
            var glyphs = new ushort[count];
            for (int i = 0; i < count; i++)
                glyphs[i] = br.ReadUInt16();
            return glyphs;
        }

        /// <summary>
        /// Reads a count and that many offsets, from the subtable at offset, to glyph arrays.
        /// </summary>
        private static ushort[][] ReadGlyphSequences(long offset, BinaryReader br)
        {
            int count = br.ReadUInt16();
            var sequences = new ushort[count][];
            for (int i = 0; i < count; i++)
            {
                long sequenceOffset = offset + br.ReadUInt16();
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = sequenceOffset;
                sequences[i] = ReadGlyphs(br, br.ReadUInt16());
                br.BaseStream.Position = oldPosition;
            }
            return sequences;
        }

        private static CoverageTable[] ReadCoverages(long offset, BinaryReader br, int count)
        {
            var coverages = new CoverageTable[count];
            for (int i = 0; i < count; i++)
                coverages[i] = GetCoverage(offset + br.ReadUInt16(), br);
            return coverages;
        }

        private static RuleLookup[] ReadRuleLookups(BinaryReader br, int count)
        {
            var lookups = new RuleLookup[count];
            for (int i = 0; i < count; i++)
                lookups[i] = new RuleLookup(br.ReadUInt16(), br.ReadUInt16());
            return lookups;
        }

        /// <summary>
        /// Reads the rule sets of a (chained) contextual subtable. With a coverage the rules are
        /// glyph rules and their first input is the covered glyph; without one they are class rules
        /// and their first input is the set's class. A missing set is an empty one.
        /// </summary>
        private static SubRuleSet[] ReadSubRuleSets(long offset, BinaryReader br, CoverageTable coverage, bool chained)
        {
            int setCount = br.ReadUInt16();
            var sets = new SubRuleSet[setCount];
            for (int nSet = 0; nSet < setCount; nSet++)
            {
                // An offset of 0 means no set. An empty one is stored in its place so that set
                // indices still match coverage indices or classes.
                int setOffset = br.ReadUInt16();
                var rules = new SubGlyphRule[0];
                if (setOffset != 0)
                {
                    long oldPosition = br.BaseStream.Position;
                    br.BaseStream.Position = offset + setOffset;
                    // For class rules the set index, cut to 16 bits, is the class of the first
                    // input.
                    ushort first = coverage != null ? coverage.GetGlyph(nSet) : (ushort)nSet;
                    rules = new SubGlyphRule[br.ReadUInt16()];
                    for (int nRule = 0; nRule < rules.Length; nRule++)
                        rules[nRule] = ReadSubRule(offset + setOffset + br.ReadUInt16(), br, first, chained);
                    br.BaseStream.Position = oldPosition;
                }
                sets[nSet] = new SubRuleSet(rules);
            }
            return sets;
        }

        private static SubGlyphRule ReadSubRule(long offset, BinaryReader br, ushort first, bool chained)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                // A chained rule stores backtrack, input, lookahead and then its lookups, while a
                // plain rule stores both counts before the inputs. That is why substCount is read
                // here only when the rule is not chained.
                ushort[] backtrack = chained ? ReadGlyphs(br, br.ReadUInt16()) : null;
                int inputCount = br.ReadUInt16();
                int substCount = chained ? 0 : br.ReadUInt16();
                // inputCount includes the first glyph, which is not stored in the file; Math.Max
                // keeps index 0 valid when the count is 0.
                var inputs = new ushort[Math.Max(inputCount, 1)];
                inputs[0] = first;
                for (int i = 1; i < inputCount; i++)
                    inputs[i] = br.ReadUInt16();
                if (!chained)
                    return new SubGlyphRule(inputs, ReadRuleLookups(br, substCount));
                ushort[] lookahead = ReadGlyphs(br, br.ReadUInt16());
                return new SubChainedGlyphRule(backtrack, inputs, lookahead, ReadRuleLookups(br, br.ReadUInt16()));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }
        #endregion
    }
}
