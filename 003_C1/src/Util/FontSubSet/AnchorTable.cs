using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// An attachment point, in font units.
        /// </summary>
        internal class AnchorTable
        {
            /// <summary>
            /// Coordinates arrive as signed 16-bit font units, so both properties stay within
            /// -32768 to 32767.
            /// </summary>
            public AnchorTable(short xCoordinate, short yCoordinate)
            {
                XCoordinate = xCoordinate;
                YCoordinate = yCoordinate;
            }

            public int XCoordinate { get; private set; }
            public int YCoordinate { get; private set; }
        }
    }
}
