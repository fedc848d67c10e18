using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Mark-to-base attachment: the marks' anchors and, per base, one anchor per mark class.
        /// </summary>
        internal class MarkToBaseAttachmentPositioningFormat1 : Positioning
        {
            /// <summary>
            /// BaseAnchors[i] belongs to the base at coverage index i; each row has classCount
            /// entries, indexed by a mark's class from MarkArray.
            /// </summary>
            public MarkToBaseAttachmentPositioningFormat1(CoverageTable markCoverage, CoverageTable baseCoverage,
                int classCount, MarkArray markArray, AnchorTable[][] baseAnchors)
                : base(1)
            {
                MarkCoverage = markCoverage;
                BaseCoverage = baseCoverage;
                MarkArray = markArray;
                BaseAnchors = baseAnchors;
            }

            public CoverageTable MarkCoverage { get; private set; }
            public CoverageTable BaseCoverage { get; private set; }
            public MarkArray MarkArray { get; private set; }
            public AnchorTable[][] BaseAnchors { get; private set; }
        }
    }
}
