using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Cursive attachment: entry and exit anchors per coverage index; either may be null.
        /// </summary>
        internal class CursiveAttachmentPositioningFormat1 : Positioning
        {
            public CursiveAttachmentPositioningFormat1(CoverageTable coverage, AnchorTable[] entryAnchors, AnchorTable[] exitAnchors)
                : base(1)
            {
                Coverage = coverage;
                EntryAnchors = entryAnchors;
                ExitAnchors = exitAnchors;
            }

            public CoverageTable Coverage { get; private set; }
            public AnchorTable[] EntryAnchors { get; private set; }
            public AnchorTable[] ExitAnchors { get; private set; }
        }
    }
}
