using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Mark-to-mark attachment: the attaching marks' anchors and, per base mark, one anchor per class.
        /// </summary>
        internal class MarkToMarkAttachmentPositioningFormat1 : Positioning
        {
            /// <summary>
            /// Mark1 is the attaching mark and mark2 the mark it attaches to; Mark2Anchors[i] gives
            /// one anchor per class for the mark2 at coverage index i.
            /// </summary>
            public MarkToMarkAttachmentPositioningFormat1(CoverageTable mark1Coverage, CoverageTable mark2Coverage,
                int classCount, MarkArray mark1Array, AnchorTable[][] mark2Anchors)
                : base(1)
            {
                Mark1Coverage = mark1Coverage;
                Mark2Coverage = mark2Coverage;
                Mark1Array = mark1Array;
                Mark2Anchors = mark2Anchors;
            }

            public CoverageTable Mark1Coverage { get; private set; }
            public CoverageTable Mark2Coverage { get; private set; }
            public MarkArray Mark1Array { get; private set; }
            public AnchorTable[][] Mark2Anchors { get; private set; }
        }
    }
}
