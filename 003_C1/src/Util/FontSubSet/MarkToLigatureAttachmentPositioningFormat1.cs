using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Mark-to-ligature attachment: the marks' anchors and, per ligature, its component anchors.
        /// </summary>
        internal class MarkToLigatureAttachmentPositioningFormat1 : Positioning
        {
            /// <summary>
            /// LigatureAttaches[i] belongs to the ligature at coverage index i; each of its
            /// component rows holds classCount anchors, one per mark class.
            /// </summary>
            public MarkToLigatureAttachmentPositioningFormat1(CoverageTable markCoverage, CoverageTable ligatureCoverage,
                int classCount, MarkArray markArray, LigatureAttach[] ligatureAttaches)
                : base(1)
            {
                MarkCoverage = markCoverage;
                LigatureCoverage = ligatureCoverage;
                MarkArray = markArray;
                LigatureAttaches = ligatureAttaches;
            }

            public CoverageTable MarkCoverage { get; private set; }
            public CoverageTable LigatureCoverage { get; private set; }
            public MarkArray MarkArray { get; private set; }
            public LigatureAttach[] LigatureAttaches { get; private set; }
        }
    }
}
