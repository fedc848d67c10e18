/*
 * Parses a font's OpenType layout and metric tables (GSUB, GPOS, GDEF, kern, head, hhea, maxp,
 * vhea, OS/2 and post) into fields of this partial class. Each table reader gets a stream from
 * GetFontTableStream and wraps it in a big-endian reader. Nested readers jump to offsets inside
 * the table and put the stream position back in a finally block, so a caller stepping through an
 * offset array keeps its place. A lookup reader adds its lookup object to the list first, then
 * sends each subtable by lookup type to a format-specific reader that builds an object and passes
 * it to AddLookup. Subtables in an unhandled format, or whose counts disagree with their coverage,
 * are skipped without error.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
#region Read GSub

        /// <summary>
        /// Routes one GSUB subtable to the reader for its lookup type; the offset is already
        /// absolute within the table. A lookup type not listed here reads nothing.
        /// </summary>
        private void ReadSubstitution(GSubLookupType lookupType, long offset, BinaryReader br)
        {
            switch (lookupType)
            {
                case GSubLookupType.Single:
                    ReadSingleSubstitution(offset, br);
                    break;
                case GSubLookupType.Multiple:
                    ReadMutipleSubstitution(offset, br);
                    break;
                case GSubLookupType.Alternate:
                    ReadAlternateSubstitution(offset, br);
                    break;
                case GSubLookupType.Ligature:
                    ReadLigatureSubstitution(offset, br);
                    break;
                case GSubLookupType.Contextual:
                    ReadContextSubstitution(offset, br);
                    break;
                case GSubLookupType.ChainedContextual:
                    ReadChainingContextSubstitution(offset, br);
                    break;
                case GSubLookupType.Extension:
                    ReadExtensionSubstitution(offset, br);
                    break;
                case GSubLookupType.ReverseChainedSingle:
                    ReadReverseChainingContextSingleSubstitution(offset, br);
                    break;
            }
        }

        /// <summary>
        /// Reads one GSUB lookup table at an absolute offset: type, flag and subtable count, then
        /// one 16-bit offset per subtable, each relative to the start of this lookup.
        /// </summary>
        private void ReadGSubLookup(long offsetLookup, BinaryReader br)
        {
            // The caller is walking the lookup-list offset array with the same reader, so the
            // position is saved here and restored in the finally block.
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offsetLookup;

            try
            {
                GSubLookupType lookupType = (GSubLookupType)br.ReadUInt16();
                ushort lookupFlag = br.ReadUInt16();
                ushort subTableCount = br.ReadUInt16();
                GSubLookup lookup = new GSubLookup(lookupType, lookupFlag);
                // The lookup is added before its subtables are read, so it sits at the end of
                // _gsubLookups while they are parsed.
                _gsubLookups.Add(lookup);

                for (int nSubTable = 0; nSubTable < subTableCount; nSubTable++)
                {
                    // Subtable offsets count from the lookup start; for example, a lookup at 0x200
                    // with a subtable offset of 0x18 sends the reader to 0x218.
                    ushort subTableOffset = br.ReadUInt16();
                    ReadSubstitution(lookupType, offsetLookup + subTableOffset, br);
                }

                // The mark filtering set index is stored just after the subtable offset array, so
                // it is read only after the loop has consumed every offset.
                if (lookup.UseMarkFilteringSet)
                    lookup.MarkFilteringSet = br.ReadUInt16();
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Loads the GSUB script list, feature list and every lookup. A font without a GSUB table
        /// is not an error, so the method returns true in that case too.
        /// </summary>
        private bool ReadGSub()
        {
            using (Stream gsubStream = GetFontTableStream("GSUB"))
            {
                if (gsubStream == null)
                    return true;

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(gsubStream))
                {
                    // The version is read only to move past it; parsing does not depend on its
                    // value.
                    int version = br.ReadInt32();

                    // These three header offsets count from the start of the GSUB table, which is
                    // position 0 of this stream.
                    ushort scriptOffset = br.ReadUInt16();
                    ushort featureOffset = br.ReadUInt16();
                    ushort lookupOffset = br.ReadUInt16();

                    _gsubScripts = ScriptTable.ReadList(scriptOffset, br);
                    _gsubFeatures = FeatureTable.ReadList(featureOffset, br);

                    // The lookup list holds a count followed by offsets relative to the list
                    // itself; for example, lookupOffset 0x100 and an entry of 0x20 give a lookup
                    // at 0x120.
                    br.BaseStream.Position = lookupOffset;
                    ushort lookupCount = br.ReadUInt16();
                    for (int nLookup = 0; nLookup < lookupCount; nLookup++)
                    {
                        ushort lookupOffs = br.ReadUInt16();
                        ReadGSubLookup(lookupOffset + lookupOffs, br);
                    }
                }
            }

            return true;
        }

#endregion

#region Read GPos

        /// <summary>
        /// Reads a value record whose fields are present only where the matching valueFormat bit is
        /// set. It returns null for format 0, so callers can receive null records.
        /// </summary>
        private static ValueRecord ReadValueRecord(BinaryReader br, int valueFormat)
        {
            if (valueFormat == 0)
                return null;

            short xPlacement = 0, yPlacement = 0, xAdvance = 0, yAdvance = 0;

            // For example, valueFormat 0x5 reads two shorts, x placement then x advance, and
            // leaves the other fields at 0.
            if ((valueFormat & 1) != 0)
                xPlacement = br.ReadInt16();
            if ((valueFormat & 2) != 0)
                yPlacement = br.ReadInt16();
            if ((valueFormat & 4) != 0)
                xAdvance = br.ReadInt16();
            if ((valueFormat & 8) != 0)
                yAdvance = br.ReadInt16();
            // Device-table offsets (bits 0x10 to 0x80) are read and discarded so the stream stays
            // aligned with the next record.
            if ((valueFormat & 0x10) != 0)
                br.ReadInt16(); // skip xPlaDevice
            if ((valueFormat & 0x20) != 0)
                br.ReadInt16(); // skip yPlaDevice
            if ((valueFormat & 0x40) != 0)
                br.ReadInt16(); // skip xAdvDevice
            if ((valueFormat & 0x80) != 0)
                br.ReadInt16(); // skip yAdvDevice

            // The constructor takes x placement, x advance, y placement, y advance, which is not
            // the order the fields are stored in.
            return new ValueRecord(xPlacement, xAdvance, yPlacement, yAdvance);
        }

        /// <summary>
        /// Reads a single-adjustment GPOS subtable. Format 1 gives one value record for every
        /// covered glyph; format 2 gives one record per coverage entry.
        /// </summary>
        private void ReadSingleAdjustmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                ushort coverageOffset = br.ReadUInt16();
                // GetCoverage is called in the middle of the header, so the reads that follow
                // depend on the stream being back just after the coverage offset.
                CoverageTable coverage = GetCoverage(offset + coverageOffset, br);
                int valueFormat = br.ReadUInt16();
                switch (format)
                {
                    // The value record follows the valueFormat field directly.
                    case 1:
                        {
                            ValueRecord valueRecord = ReadValueRecord(br, valueFormat);
                            AddLookup(new SingleAdjustmentPositioningFormat1(coverage, valueRecord));
                        }
                        break;
                    case 2:
                        {
                            int valueCount = br.ReadUInt16();
                            // When the stored count differs from the coverage size, the subtable
                            // is dropped and no lookup is added.
                            if (valueCount == coverage.Count)
                            {
                                ValueRecord[] valueRecords = new ValueRecord[valueCount];
                                for (int nValue = 0; nValue < valueCount; nValue++)
                                {
                                    valueRecords[nValue] = ReadValueRecord(br, valueFormat);
                                }
                                AddLookup(new SingleAdjustmentPositioningFormat2(coverage, valueRecords));
                            }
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
        /// Reads a pair-adjustment GPOS subtable. Format 1 keeps a pair set per first glyph; format
        /// 2 keeps a class-by-class matrix of value-record pairs.
        /// </summary>
        private void ReadPairAdjustmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                ushort coverageOffset = br.ReadUInt16();
                CoverageTable firstCoverage = GetCoverage(offset + coverageOffset, br);
                // The two formats give the layout of the first and second glyph's value records
                // inside every pair entry.
                int valueFormat1 = br.ReadUInt16();
                int valueFormat2 = br.ReadUInt16();
                
                switch (format)
                {
                    case 1:
                        {
                            int pairSetCount = br.ReadUInt16();

                            // A pair-set count that does not match the first-glyph coverage causes
                            // the whole subtable to be skipped.
                            if (pairSetCount == firstCoverage.Count)
                            {
                                GlyphValuePair[][] pairSets = new GlyphValuePair[pairSetCount][];
                                for (int nSet = 0; nSet < pairSetCount; nSet++)
                                {
                                    // The pair-set offset is read, and the reader advances, before
                                    // ReadPairSet jumps to it; the offset counts from the subtable
                                    // start.
                                    pairSets[nSet] = PairAdjustmentPositioning.ReadPairSet(offset + br.ReadUInt16(), br, valueFormat1, valueFormat2);
                                }

                                AddLookup(new PairAdjustmentPositioningFormat1(firstCoverage, pairSets));
                            }
                        }
                        break;
                    case 2:
                        {
                            ushort offsetClass1Def = br.ReadUInt16();
                            ushort offsetClass2Def = br.ReadUInt16();

                            // Both class definition tables are located relative to the subtable
                            // start.
                            ClassTable class1Def = ReadClassDefTable(offset + offsetClass1Def, br);
                            ClassTable class2Def = ReadClassDefTable(offset + offsetClass2Def, br);

                            int rowCount = br.ReadUInt16();
                            int colCount = br.ReadUInt16();

                            // Rows are first-glyph classes and columns are second-glyph classes.
                            // For example, 3 rows and 4 columns read 12 entries in row order, each
                            // holding two records sized by valueFormat1 and valueFormat2.
                            ValuePair[][] pairs = new ValuePair[rowCount][];

                            for (int nRow = 0; nRow < rowCount; nRow++)
                            {
                                var pairRow = new ValuePair[colCount];
                                pairs[nRow] = pairRow;
                                for (int nCol = 0; nCol < colCount; nCol++)
                                {
                                    ValueRecord valueRecord1 = ReadValueRecord(br, valueFormat1);
                                    ValueRecord valueRecord2 = ReadValueRecord(br, valueFormat2);

                                    pairRow[nCol] = new ValuePair(valueRecord1, valueRecord2);
                                }
                            }
                            AddLookup(new PairAdjustmentPositioningFormat2(firstCoverage, class1Def, class2Def, rowCount, colCount, pairs));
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
        /// Reads an anchor at an absolute offset. Format 2 adds a contour point index and yields
        /// AnchorTableAP; any other format keeps only the x and y coordinates.
        /// </summary>
        private static AnchorTable ReadAnchorTable(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                short xCoordinate = br.ReadInt16();
                short yCoordinate = br.ReadInt16();
                // -1 means no anchor point; a format 2 read always sets it to 0 or more, because
                // it is unsigned.
                int anchorPointIndex = -1;

                if (format == 2)
                    anchorPointIndex = br.ReadUInt16();

                if (anchorPointIndex >= 0)
                    return new AnchorTableAP(xCoordinate, yCoordinate, anchorPointIndex);
                else
                    return new AnchorTable(xCoordinate, yCoordinate);
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads a cursive-attachment subtable: for each covered glyph, an optional entry anchor
        /// and an optional exit anchor.
        /// </summary>
        private void ReadCursiveAttachmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                ushort coverageOffset = br.ReadUInt16();
                CoverageTable coverage = GetCoverage(offset + coverageOffset, br);

                switch (format)
                {
                    case 1:
                        {
                            int entryExitCount = br.ReadUInt16();
                            // The count must equal the coverage size, otherwise nothing is added.
                            if (entryExitCount == coverage.Count)
                            {
                                AnchorTable[] entryAnchors = new AnchorTable[entryExitCount];
                                AnchorTable[] exitAnchors = new AnchorTable[entryExitCount];

                                for (int i = 0; i < entryExitCount; i++)
                                {
                                    ushort entryOffset = br.ReadUInt16();
                                    // An offset of zero means the glyph has no anchor on that
                                    // side, and the array slot stays null. Nonzero offsets count
                                    // from the subtable start.
                                    if (entryOffset != 0)
                                        entryAnchors[i] = ReadAnchorTable(offset + entryOffset, br);

                                    ushort exitOffset = br.ReadUInt16();
                                    if (exitOffset != 0)
                                        exitAnchors[i] = ReadAnchorTable(offset + exitOffset, br);
                                }
                                AddLookup(new CursiveAttachmentPositioningFormat1(coverage, entryAnchors, exitAnchors));
                            }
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
        /// Reads a mark-to-base subtable. It supports only format 1 and needs the mark array and
        /// base array sizes to match their coverages; otherwise it returns without adding a lookup.
        /// </summary>
        private void ReadMarkToBaseAttachmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;

                ushort markCoverageOffset = br.ReadUInt16();
                CoverageTable markCoverage = GetCoverage(offset + markCoverageOffset, br);

                ushort baseCoverageOffset = br.ReadUInt16();
                CoverageTable baseCoverage = GetCoverage(offset + baseCoverageOffset, br);

                // classCount is the number of mark classes, and therefore the number of anchor
                // offsets in each base record.
                int classCount = br.ReadUInt16();
                ushort markArrayOffset = br.ReadUInt16();
                var markArray = MarkArray.Read(offset + markArrayOffset, br);

                // A mark array whose length differs from the mark coverage size means the subtable
                // is ignored.
                if (markArray.Classes.Length != markCoverage.Count)
                    return;

                // offset is moved to the start of the base array, because the anchor offsets
                // inside base records count from there rather than from the subtable.
                offset = br.BaseStream.Position = offset + br.ReadUInt16();

                int baseCount = br.ReadUInt16();
                if (baseCount != baseCoverage.Count)
                    return;

                // The result is a baseCount by classCount matrix. For example, 3 bases and 2
                // classes read 6 offsets row by row, and zero offsets leave null anchors.
                AnchorTable[][] baseRecords = new AnchorTable[baseCount][];
                for (int nBase = 0; nBase < baseCount; nBase++)
                {
                    AnchorTable[] recordRow = new AnchorTable[classCount];
                    baseRecords[nBase] = recordRow;
                    for (int nClass = 0; nClass < classCount; nClass++)
                    {
                        ushort anchorOffset = br.ReadUInt16();
                        if (anchorOffset != 0)
                            recordRow[nClass] = ReadAnchorTable(offset + anchorOffset, br);
                    }
                }

                AddLookup(new MarkToBaseAttachmentPositioningFormat1(markCoverage, baseCoverage, classCount, markArray, baseRecords));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads a mark-to-ligature subtable (format 1 only). Each ligature gets a LigatureAttach
        /// holding per-component anchors for every mark class.
        /// </summary>
        private void ReadMarkToLigatureAttachmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;

                ushort markCoverageOffset = br.ReadUInt16();
                CoverageTable markCoverage = GetCoverage(offset + markCoverageOffset, br);

                ushort ligatureCoverageOffset = br.ReadUInt16();
                CoverageTable ligatureCoverage = GetCoverage(offset + ligatureCoverageOffset, br);

                int classCount = br.ReadUInt16();
                ushort markArrayOffset = br.ReadUInt16();
                var markArray = MarkArray.Read(offset + markArrayOffset, br);

                if (markArray.Classes.Length != markCoverage.Count)
                    return;

                // offset now points at the ligature array, which is the base for each
                // ligature-attach offset read below.
                offset = br.BaseStream.Position = offset + br.ReadUInt16();

                int ligatureCount = br.ReadUInt16();
                if (ligatureCount != ligatureCoverage.Count)
                    return;

                LigatureAttach[] ligatures = new LigatureAttach[ligatureCount];

                for (int i = 0; i < ligatureCount; i++)
                {
                    // Each ligature-attach offset is read, then passed with the class count so the
                    // reader can size each component's anchor row.
                    ligatures[i] = LigatureAttach.Read(offset + br.ReadUInt16(), br, classCount);
                }

                AddLookup(new MarkToLigatureAttachmentPositioningFormat1(markCoverage,
                    ligatureCoverage, classCount, markArray, ligatures));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads a mark-to-mark subtable (format 1 only). It has the same shape as mark-to-base,
        /// but the attaching targets are second marks.
        /// </summary>
        private void ReadMarkToMarkAttachmentPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                if (br.ReadUInt16() != 1)
                    return;

                ushort mark1CoverageOffset = br.ReadUInt16();
                CoverageTable mark1Coverage = GetCoverage(offset + mark1CoverageOffset, br);

                ushort mark2CoverageOffset = br.ReadUInt16();
                CoverageTable mark2Coverage = GetCoverage(offset + mark2CoverageOffset, br);

                int classCount = br.ReadUInt16();
                ushort mark1ArrayOffset = br.ReadUInt16();
                var mark1Array = MarkArray.Read(offset + mark1ArrayOffset, br);

                if (mark1Array.Classes.Length != mark1Coverage.Count)
                    return;

                // The mark2 array start becomes the new base offset, because mark2 anchor offsets
                // count from it.
                offset = br.BaseStream.Position = offset + br.ReadUInt16();

                int mark2Count = br.ReadUInt16();
                // A mark2 count that does not match the mark2 coverage size means the subtable is
                // dropped.
                if (mark2Count != mark2Coverage.Count)
                    return;

                AnchorTable[][] mark2Anchors = new AnchorTable[mark2Count][];
                for (int nMark2 = 0; nMark2 < mark2Count; nMark2++)
                {
                    AnchorTable[] recordRow = new AnchorTable[classCount];
                    mark2Anchors[nMark2] = recordRow;
                    for (int nClass = 0; nClass < classCount; nClass++)
                    {
                        ushort anchorOffset = br.ReadUInt16();
                        if (anchorOffset != 0)
                            recordRow[nClass] = ReadAnchorTable(offset + anchorOffset, br);
                    }
                }

                AddLookup(new MarkToMarkAttachmentPositioningFormat1(mark1Coverage, mark2Coverage,
                    classCount, mark1Array, mark2Anchors));
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Reads a contextual-positioning subtable in any of the three formats: glyph rule sets,
        /// class rule sets, or coverage sequences with lookup records.
        /// </summary>
        private void ReadContextualPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                CoverageTable coverage;
                switch (format)
                {
                    case 1:
                        {
                            // Each format reads its coverage offset at a different place in the
                            // header, so coverage is loaded inside each case.
                            coverage = GetCoverage(offset + br.ReadUInt16(), br);

                            int ruleSetCount = br.ReadUInt16();
                            // Format 1 needs exactly one rule set per covered glyph; otherwise the
                            // subtable is skipped.
                            if (ruleSetCount == coverage.Count)
                            {
                                PosRule[][] rules = new PosRule[ruleSetCount][];
                                for (int nRuleSet = 0; nRuleSet < ruleSetCount; nRuleSet++)
                                {
                                    long oldPosition2 = br.BaseStream.Position;
                                    // Reading the rule-set offset moves the stream 2 bytes past
                                    // oldPosition2 before jumping. Rule offsets inside the set
                                    // count from newPosition2.
                                    long newPosition2 = br.BaseStream.Position = offset + br.ReadUInt16();
                                    int ruleCount = br.ReadUInt16();
                                    PosRule[] ruleRow = new PosRule[ruleCount];
                                    rules[nRuleSet] = ruleRow;
                                    for (int nRule = 0; nRule < ruleCount; nRule++)
                                    {
                                        // Each rule is given the coverage glyph that its rule set
                                        // belongs to, found by the set's index.
                                        ruleRow[nRule] = PosRule.Read(newPosition2 + br.ReadUInt16(), br, coverage.GetGlyph(nRuleSet));
                                    }
                                    // Adding 2 returns to just past the rule-set offset that was
                                    // consumed, so the next iteration reads the following offset.
                                    br.BaseStream.Position = oldPosition2 + 2;
                                }
                                AddLookup(new ContextualPositioningFormat1(coverage, rules));
                            }
                        }
                        break;

                    case 2:
                        {
                            coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            ClassTable classDef = ReadClassDefTable(offset + br.ReadUInt16(), br);

                            int ruleSetCount = br.ReadUInt16();
                            PosClassRule[][] classRules = new PosClassRule[ruleSetCount][];

                            // Format 2 rule sets are indexed by class value, so nRuleSet is passed
                            // as the class that starts each rule.
                            for (int nRuleSet = 0; nRuleSet < ruleSetCount; nRuleSet++)
                            {
                                int ruleSetOffset = br.ReadUInt16();
                                // A zero offset means no rules start with that class, and the slot
                                // stays null.
                                if (ruleSetOffset != 0)
                                {
                                    long oldPosition2 = br.BaseStream.Position;
                                    long newPosition2 = br.BaseStream.Position = offset + ruleSetOffset;
                                    int ruleCount = br.ReadUInt16();
                                    PosClassRule[] ruleRow = new PosClassRule[ruleCount];
                                    classRules[nRuleSet] = ruleRow;
                                    for (int nRule = 0; nRule < ruleCount; nRule++)
                                    {
                                        ruleRow[nRule] = PosClassRule.Read(newPosition2 + br.ReadUInt16(), br, (ushort)nRuleSet);
                                    }
                                    // oldPosition2 was captured after the offset was read, so
                                    // restoring it already points at the next offset without
                                    // adding 2.
                                    br.BaseStream.Position = oldPosition2;
                                }
                            }
                            AddLookup(new ContextualPositioningFormat2(coverage, classRules, classDef));

                        }
                        break;

                    case 3:
                        {
                            // Format 3 stores a glyph count and a lookup-record count, then the
                            // coverage offsets, then the records themselves.
                            int glyphCount = br.ReadUInt16();
                            int posCount = br.ReadUInt16();
                            var coverages = new CoverageTable[glyphCount];
                            var lookups = new PosLookup[posCount];

                            for (int nGlyph = 0; nGlyph < glyphCount; nGlyph++)
                            {
                                coverages[nGlyph] = GetCoverage(offset + br.ReadUInt16(), br);
                            }

                            for (int nLookup = 0; nLookup < posCount; nLookup++)
                            {
                                // Lookup records are read in sequence from the current position,
                                // just after the last coverage offset.
                                lookups[nLookup] = PosLookup.Read(br);
                            }
                            AddLookup(new ContextualPositioningFormat3(coverages, lookups));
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
        /// Reads a chaining contextual positioning subtable. It extends the contextual formats with
        /// backtrack and lookahead context.
        /// </summary>
        private void ReadChainingContextualPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                CoverageTable coverage;
                switch (format)
                {
                    case 1:
                        {
                            coverage = GetCoverage(offset + br.ReadUInt16(), br);

                            int ruleSetCount = br.ReadUInt16();
                            if (ruleSetCount == coverage.Count)
                            {
                                ChainPosRule[][] rules = new ChainPosRule[ruleSetCount][];
                                for (int nRuleSet = 0; nRuleSet < ruleSetCount; nRuleSet++)
                                {
                                    long oldPosition2 = br.BaseStream.Position;
                                    // As in the contextual reader, the offset read advances the
                                    // stream by 2 before the jump; rule offsets count from the
                                    // rule-set start.
                                    long newPosition2 = br.BaseStream.Position = offset + br.ReadUInt16();
                                    int ruleCount = br.ReadUInt16();
                                    ChainPosRule[] ruleRow = new ChainPosRule[ruleCount];
                                    rules[nRuleSet] = ruleRow;
                                    for (int nRule = 0; nRule < ruleCount; nRule++)
                                    {
                                        ruleRow[nRule] = ChainPosRule.Read(newPosition2 + br.ReadUInt16(), br, coverage.GetGlyph(nRuleSet));
                                    }
                                    // Returns to just past the consumed rule-set offset so the
                                    // loop reads the next one.
                                    br.BaseStream.Position = oldPosition2 + 2;
                                }

                                AddLookup(new ChainingContextualPositioningFormat1(coverage, rules));
                            }
                        }
                        break;

                    case 2:
                        {
                            coverage = GetCoverage(offset + br.ReadUInt16(), br);
                            // The three class definitions, for backtrack, input and lookahead, all
                            // count from the subtable start and are read in that stored order.
                            ClassTable backtrackClassDef = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            ClassTable inputClassDef = ReadClassDefTable(offset + br.ReadUInt16(), br);
                            ClassTable lookaheadClassDef = ReadClassDefTable(offset + br.ReadUInt16(), br);

                            int ruleSetCount = br.ReadUInt16();
                            ChainPosClassRule[][] classRules = new ChainPosClassRule[ruleSetCount][];

                            for (int nRuleSet = 0; nRuleSet < ruleSetCount; nRuleSet++)
                            {
                                int ruleSetOffset = br.ReadUInt16();
                                if (ruleSetOffset != 0)
                                {
                                    long oldPosition2 = br.BaseStream.Position;
                                    long newPosition2 = br.BaseStream.Position = offset + ruleSetOffset;
                                    int ruleCount = br.ReadUInt16();
                                    var ruleRow = new ChainPosClassRule[ruleCount];
                                    classRules[nRuleSet] = ruleRow;
                                    for (int nRule = 0; nRule < ruleCount; nRule++)
                                    {
                                        ruleRow[nRule] = ChainPosClassRule.Read(newPosition2 + br.ReadUInt16(), br, (ushort)nRuleSet);
                                    }
                                    // Restores the position captured after the offset read, so no
                                    // adjustment is needed here.
                                    br.BaseStream.Position = oldPosition2;
                                }
                            }

                            AddLookup(new ChainingContextualPositioningFormat2(coverage, classRules,
                                backtrackClassDef, inputClassDef, lookaheadClassDef));

                        }
                        break;

                    case 3:
                        {
                            // Format 3 holds three count-prefixed coverage arrays, for backtrack,
                            // input and lookahead, followed by a count-prefixed array of lookup
                            // records.
                            int backtrackGlyphCount = br.ReadUInt16();
                            CoverageTable[] backtrackCoverages = new CoverageTable[backtrackGlyphCount];
                            for (int i = 0; i < backtrackGlyphCount; i++)
                            {
                                backtrackCoverages[i] = GetCoverage(offset + br.ReadUInt16(), br);
                            }

                            int inputGlyphCount = br.ReadUInt16();
                            CoverageTable[] inputCoverages = new CoverageTable[inputGlyphCount];
                            for (int i = 0; i < inputGlyphCount; i++)
                            {
                                inputCoverages[i] = GetCoverage(offset + br.ReadUInt16(), br);
                            }

                            int lookaheadGlyphCount = br.ReadUInt16();
                            CoverageTable[] lookaheadCoverages = new CoverageTable[lookaheadGlyphCount];
                            for (int i = 0; i < lookaheadGlyphCount; i++)
                            {
                                lookaheadCoverages[i] = GetCoverage(offset + br.ReadUInt16(), br);
                            }

                            int setCount = br.ReadUInt16();
                            PosLookup[] lookups = new PosLookup[setCount];
                            for (int i = 0; i < setCount; i++)
                            {
                                lookups[i] = PosLookup.Read(br);
                            }

                            AddLookup(new ChainingContextualPositioningFormat3(backtrackCoverages,
                                inputCoverages, lookaheadCoverages, lookups));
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
        /// Reads an extension subtable (format 1 only). It wraps a subtable of another lookup type
        /// behind a 32-bit offset.
        /// </summary>
        private void ReadExtensionPositioning(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                short format = br.ReadInt16();
                if (format != 1)
                    return;

                GPosLookupType extType = (GPosLookupType)br.ReadUInt16();
                // The 32-bit offset counts from this extension subtable's start, which lets the
                // wrapped subtable lie beyond 16-bit reach.
                int extOffset = br.ReadInt32();
                // This replaces the type of the lookup ReadGPosLookup has just appended with the
                // wrapped type, so later code sees the real type instead of Extension.
                _gposLookups[_gposLookups.Count - 1].Type = extType;
                // Reading re-enters the dispatcher with the wrapped type, so the wrapped subtable
                // is parsed by the matching reader.
                ReadPositioning(extType, offset + extOffset, br);

            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }
      
        /// <summary>
        /// Routes one GPOS subtable to its reader by lookup type. Types not listed add nothing.
        /// </summary>
        private void ReadPositioning(GPosLookupType lookupType, long offset, BinaryReader br)
        {
            switch (lookupType)
            {
                case GPosLookupType.SingleAdjustment:
                    ReadSingleAdjustmentPositioning(offset, br);
                    break;
                case GPosLookupType.PairAdjustment:
                    ReadPairAdjustmentPositioning(offset, br);
                    break;
                case GPosLookupType.CursiveAttachment:
                    ReadCursiveAttachmentPositioning(offset, br);
                    break;
                case GPosLookupType.MarkToBaseAttachment:
                    ReadMarkToBaseAttachmentPositioning(offset, br);
                    break;
                case GPosLookupType.MarkToLigatureAttachment:
                    ReadMarkToLigatureAttachmentPositioning(offset, br);
                    break;
                case GPosLookupType.MarkToMarkAttachment:
                    ReadMarkToMarkAttachmentPositioning(offset, br);
                    break;
                case GPosLookupType.Contextual:
                    ReadContextualPositioning(offset, br);
                    break;
                case GPosLookupType.ChainingContextual:
                    ReadChainingContextualPositioning(offset, br);
                    break;
                case GPosLookupType.Extention:
                    ReadExtensionPositioning(offset, br);
                    break;
            }
        }

        /// <summary>
        /// Reads one GPOS lookup: header, then each subtable at an offset relative to the lookup
        /// start. The lookup is added to _gposLookups before its subtables are parsed.
        /// </summary>
        private void ReadGPosLookup(long offsetLookup, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offsetLookup;

            try
            {
                GPosLookupType lookupType = (GPosLookupType)br.ReadUInt16();
                ushort lookupFlag = br.ReadUInt16();
                ushort subTableCount = br.ReadUInt16();
                GPosLookup lookup = new GPosLookup(lookupType, lookupFlag);
                // Adding the lookup first is required: ReadExtensionPositioning changes the type
                // of the last list entry, expecting it to be this lookup.
                _gposLookups.Add(lookup);

                for (int nSubTable = 0; nSubTable < subTableCount; nSubTable++)
                {
                    ushort subTableOffset = br.ReadUInt16();
                    ReadPositioning(lookupType, offsetLookup + subTableOffset, br);
                }

                // Every positioning reader shown restores the position in its finally block, so
                // after the loop the stream is just past the offset array, where the mark
                // filtering set index sits.
                if (lookup.UseMarkFilteringSet)
                    lookup.MarkFilteringSet = br.ReadUInt16();
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

        /// <summary>
        /// Loads the GPOS script list, feature list and all lookups with the same layout as GSUB. A
        /// missing table still returns true.
        /// </summary>
        private bool ReadGPos()
        {
            using (Stream posStream = GetFontTableStream("GPOS"))
            {
                if (posStream == null)
                    return true;

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(posStream))
                {
                    int version = br.ReadInt32();

                    ushort scriptOffset = br.ReadUInt16();
                    ushort featureOffset = br.ReadUInt16();
                    ushort lookupOffset = br.ReadUInt16();

                    _gposScripts = ScriptTable.ReadList(scriptOffset, br);
                    _gposFeatures = FeatureTable.ReadList(featureOffset, br);

                    // The lookup list is a count followed by offsets relative to the list start.
                    // Each ReadGPosLookup call restores the position, so this loop reads
                    // consecutive entries.
                    br.BaseStream.Position = lookupOffset;
                    ushort lookupCount = br.ReadUInt16();
                    for (int nLookup = 0; nLookup < lookupCount; nLookup++)
                    {
                        ushort lookupOffs = br.ReadUInt16();
                        ReadGPosLookup(lookupOffset + lookupOffs, br);
                    }
                }
            }

            return true;
        }

#endregion

#region Kernings

        /// <summary>
        /// Reads the kern table into _kerns. A missing table leaves _kerns untouched and returns
        /// true; a version other than 0 sets an empty array.
        /// </summary>
        private bool ReadKernings()
        {
            Stream kernsStream = GetFontTableStream("kern");
            if (kernsStream == null)
                return true;

            using (kernsStream)
            {
                using (BigEndianBinaryReader br = new BigEndianBinaryReader(kernsStream))
                {
                    ushort version = br.ReadUInt16();
                    if (version != 0)
                    {
                        _kerns = new KernSubtable[0];
                        return true;
                    }
                    // The table header is version then subtable count, so the first subtable
                    // starts at position 4.
                    ushort kernCount = br.ReadUInt16();
                    _kerns = new KernSubtable[kernCount];

                    long offsetKernSubtable = br.BaseStream.Position;

                    for (int i = 0; i < kernCount; i++)
                    {
                        // Each subtable is read at its computed start. The version and length that
                        // follow are read from wherever KernSubtable.Read leaves the stream.
                        _kerns[i] = KernSubtable.Read(offsetKernSubtable, br);

                        br.ReadUInt16();    //version
                        // The subtable length moves the start to the next subtable; for example, a
                        // start of 4 and a length of 1000 give 1004.
                        offsetKernSubtable += br.ReadUInt16();    //length;
                    }
                }
            }
            
            return true;
        }

#endregion

#region GDEF
        /// <summary>
        /// Reads only the glyph class definition from GDEF. A missing table or a zero class-def
        /// offset leaves _classDefs untouched.
        /// </summary>
        private bool ReadGDef()
        {
            using (Stream gdefStream = GetFontTableStream("GDEF"))
            {
                if (gdefStream == null)
                    return true;

                using (BigEndianBinaryReader br = new BigEndianBinaryReader(gdefStream))
                {
                    int versionGDEF = br.ReadInt32();
                    // This offset follows the 32-bit version, at byte 4, and counts from the table
                    // start.
                    ushort offsetClassDef = br.ReadUInt16();
                    if (offsetClassDef != 0)
                        ReadClassDefs(offsetClassDef, br);
                }
            }
            return true;
        }

        /// <summary>
        /// Fills _classDefs, indexed by glyph id, from a class definition table in format 1 (a list
        /// for consecutive glyphs) or format 2 (ranges). Any other format changes nothing.
        /// </summary>
        private void ReadClassDefs(long offset, BinaryReader br)
        {
            long oldPosition = br.BaseStream.Position;
            br.BaseStream.Position = offset;

            try
            {
                ushort format = br.ReadUInt16();
                if (format == 1)
                {
                    // startGlyphID is the glyph that the first class value belongs to; the i-th
                    // value belongs to startGlyphID + i.
                    int startGlyphID = br.ReadUInt16();
                    int glyphCount = br.ReadUInt16();
                    if (glyphCount > 0)
                    {
                        // read GlyphClassDefs
                        br.ReadByte();    // subclass always 0 on GDEF table

                        // The array is sized from _numGlyphs, which ReadHeaders sets from maxp.
                        // While it is 0, every glyph id is out of range and nothing is stored.
                        _classDefs = new GlyphClassDef[_numGlyphs];
                        for (int i = 0; i < glyphCount; i++)
                        {
                            // Each class value is a big-endian 16-bit number, so the byte read
                            // before it is the high byte and this byte holds the class.
                            GlyphClassDef classDef = (GlyphClassDef)br.ReadByte();
                            int glyphID = startGlyphID + i;
                            // Glyph ids past _numGlyphs are dropped instead of growing the array.
                            if (glyphID < _classDefs.Length)
                                _classDefs[glyphID] = classDef;
                            br.ReadByte();    // subclass always 0 on GDEF table
                        }
                    }
                }
                else if (format == 2)
                {
                    int rangeCount = br.ReadUInt16();
                    if (rangeCount > 0)
                    {
                        // Glyphs not covered by any range keep the default enum value.
                        _classDefs = new GlyphClassDef[_numGlyphs];
                        for (int i = 0; i < rangeCount; i++)
                        {
                            ushort startGlyphID = br.ReadUInt16();
                            int endGlyphID = br.ReadUInt16();
                            br.ReadByte();    // subclass always 0 on GDEF table
                            GlyphClassDef classDef = (GlyphClassDef)br.ReadByte();
                            // Ranges are clipped to the array; for example, a range 10..20 with
                            // _numGlyphs 15 sets glyphs 10 to 14 only.
                            int lastGlyphID = Math.Min(endGlyphID, _classDefs.Length - 1);
                            for (int j = startGlyphID; j <= lastGlyphID; j++)
                            {
                                _classDefs[j] = classDef;
                            }
                        }
                    }
                }
            }
            finally
            {
                br.BaseStream.Position = oldPosition;
            }
        }

#endregion

#region read headers

        /// <summary>
        /// Reads global font metrics from head and hhea, which are required, and from maxp, vhea,
        /// OS/2 and post, which are optional. Returns false after SetInvalid when head or hhea is
        /// missing.
        /// </summary>
        private bool ReadHeaders()
        {
            Stream headStream = GetFontTableStream("head");
            if (headStream == null)
            {
                SetInvalid();
                return false;
            }

            using (headStream)
            {
                using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                {
                    // unitsPerEm sits at byte 18 of head. Skipping 16 bytes after it reaches the
                    // four bounding-box values, read in stored order, then the style word.
                    br.BaseStream.Position = 18; //skip version, fontRevision, checkSumAdjustment, magicNumber, and flags
                    _unitsPerEm = br.ReadUInt16();
                    br.BaseStream.Position += 16L;    //skip created, and modified;
                    _xLeftBBox = br.ReadInt16();
                    _yTopBBox = br.ReadInt16();
                    _xRightBBox = br.ReadInt16();
                    _yBottomBBox = br.ReadInt16();
                    _style = br.ReadUInt16();

                    //skip lowestRecPPEM, fontDirectionHint
                    br.BaseStream.Position = 51;
                    // The short loca format is chosen when the 16-bit value read at byte 51 is
                    // zero.
                    _locaShortTable = br.ReadUInt16() == 0;
                }
            }

            headStream = GetFontTableStream("hhea");
            if (headStream == null)
            {
                SetInvalid();
                return false;
            }
            using (headStream)
            {
                using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                {
                    // hhea's ascender, descender and line gap start at byte 4. The descender is
                    // stored negative, so its absolute value is kept.
                    br.BaseStream.Position = 4;
                    _ascent = (ushort)br.ReadInt16();
                    _descent = (ushort)Math.Abs(br.ReadInt16());
                    _lineGap = br.ReadInt16();
                    // numberOfHMetrics is at byte 34 of hhea.
                    br.BaseStream.Position = 34;
                    _numberOfHMetrics = br.ReadUInt16();
                }
            }

            headStream = GetFontTableStream("maxp");
            if (headStream != null)
            {
                using (headStream)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                    {
                        int versionBig = br.ReadInt32();
                        // Only maxp versions 1.0 and 0.5 are read; any other version leaves
                        // _numGlyphs unchanged.
                        if (versionBig == 0x00010000 || versionBig == 0x00005000)
                        {
                            _numGlyphs = br.ReadUInt16();
                        }
                    }
                }
            }

            // The vertical header mirrors hhea's layout: ascent, descent and gap at byte 4, the
            // metric count at byte 34.
            headStream = GetFontTableStream("vhea");
            if (headStream != null)
            {
                using (headStream)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                    {
                        br.BaseStream.Position = 4;
                        _verticalAscent = br.ReadUInt16();
                        _verticalDescent = br.ReadUInt16();
                        _verticalLineGap = br.ReadInt16();
                        br.BaseStream.Position = 34;
                        _numberOfVMetrics = br.ReadUInt16();
                    }
                }
            }
            // These defaults stay in effect when the font has no OS/2 table.
            _fsType = 0;
            _familyClass = 0;
            _panose = null;
            headStream = GetFontTableStream("OS/2");
            if (headStream != null)
            {
                using (headStream)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                    {
                        _version = br.ReadUInt16();
                        _avgCharWidth = br.ReadUInt16();
                        _weight = br.ReadUInt16();    //weight class
                        br.BaseStream.Position += 2L;    //width class
                        _fsType = br.ReadUInt16();    //unsigned embedding level
                        // The 20 bytes skipped here are the ten 16-bit fields listed, which leaves
                        // the stream at the family class.
                        br.BaseStream.Position += 20L;    //subscript x-size,subscript y-size, subscript x-offset, subscript y-offset, superscript x-size, superscript y-size, superscript x-offset, superscript y-offset, strikeout position, strikeout size

                        _familyClass = br.ReadUInt16();
                        _panose = br.ReadBytes(10);

                        //ulUnicodeRange1, ulUnicodeRange2, ulUnicodeRange3, ulUnicodeRange4
                        //achVendorID
                        //fsSelection
                        if (_version == 0)
                        {
                            // For version 0 only 10 bytes are skipped before the first and last
                            // character indexes.
                            br.BaseStream.Position += 10L;
                        }
                        else
                        {
                            // 22 bytes cover the four 32-bit Unicode range words, the 4-byte
                            // vendor ID and the 2-byte selection flags.
                            br.BaseStream.Position += 22L;
                        }
                        
                        _firstCharIndex = br.ReadUInt16();
                        _lastCharIndex = br.ReadUInt16();

                        _ascender = br.ReadInt16();    //sTypoAscender
                        _descender = br.ReadInt16();    //sTypoDescender
                        short typoLineGap = br.ReadInt16();    //sTypoLineGap
                        // These OS/2 values replace the ascent and descent taken from hhea
                        // earlier.
                        _ascent = br.ReadUInt16();
                        _descent = br.ReadUInt16();
                        // The line gap is derived and never negative; for example, a typo gap of
                        // 200, ascent 900, descent 300 and 1000 units per em give 200 - 900 - 300
                        // + 1000 = 0.
                        _lineGap = (short)Math.Max(0, typoLineGap - _ascent - _descent + _unitsPerEm);

                        // Version 2 and later store x-height and cap height after 8 bytes of
                        // code-page ranges. The length check requires the table to extend past
                        // byte 86, where sxHeight starts.
                        if (_version > 1 && headStream.Length > 86)
                        {
                            // Version 2 and later: ulCodePageRange1, ulCodePageRange2, sxHeight,sCapHeight
                            br.BaseStream.Position += 8L;    //Version 1
                            _sxHeight = br.ReadInt16();
                            _sCapHeight = br.ReadInt16();
                        }
                        else
                        {
                            //estimate sCapHeight, sxHeight
                            _sCapHeight = (short)(0.7 * _unitsPerEm);
                            // With no stored values, the cap height is 0.7 em and the x-height
                            // half of that; for example, 2048 units per em give 1433 and 716.
                            _sxHeight = (short)(_sCapHeight / 2);
                        }
                    }                    
                }
            }

            // Defaults used when post is absent.
            _italicAngle = 0;
            _isFixedPitch = false;
            headStream = GetFontTableStream("post");
            if (headStream != null)
            {
                using (headStream)
                {
                    using (BigEndianBinaryReader br = new BigEndianBinaryReader(headStream))
                    {
                        // The italic angle is stored as a fixed-point value after the 4-byte
                        // version, as a signed high word and an unsigned low word.
                        br.BaseStream.Position = 4L;    //version
                        short high = br.ReadInt16();
                        int low = br.ReadUInt16();
                        _italicAngle = high + low / (float)0x4000;
                        br.BaseStream.Position += 4L;    //underline position, and underline thickness;
                        // Any nonzero isFixedPitch value marks the font as monospaced; it follows
                        // the two underline fields skipped above.
                        _isFixedPitch = br.ReadInt32() != 0;
                    }
                }
            }

            return true;
        }

#endregion


    } //class FontSubSet

} //name space
