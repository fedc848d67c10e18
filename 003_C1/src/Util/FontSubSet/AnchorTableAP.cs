using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// An anchor (format 2) that also names a contour point of the glyph outline.
        /// </summary>
        internal class AnchorTableAP : AnchorTable
        {
            public AnchorTableAP(short xCoordinate, short yCoordinate, int anchorPoint)
                : base(xCoordinate, yCoordinate)
            {
                AnchorPoint = anchorPoint;
            }

            public int AnchorPoint { get; private set; }
        }
    }
}
