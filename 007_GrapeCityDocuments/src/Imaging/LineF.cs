/*
 * LineF is a mutable segment from (X1, Y1) to (X2, Y2) with an extra point (XE, YE) and a
 * parametric sub-range [T1, T2] that starts as the whole segment. IntersectF pairs a point with
 * two float values.
 */
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    internal class LineF
    {

        internal float X1;
        internal float X2;
        internal float Y1;
        internal float Y2;

        internal float XE;
        internal float YE;
        /// <summary>
        /// T values are fractions along P1 to P2: 0 at P1 and 1 at P2.
        /// </summary>
        internal float T1;
        internal float T2;

        internal bool AddJoin;
        internal bool ViaP;

        internal LineF(float x1, float y1, float x2, float y2, float xe, float ye)
        {
            X1 = x1;
            X2 = x2;
            Y1 = y1;
            Y2 = y2;
            XE = xe;
            YE = ye;
            T1 = 0;
            T2 = 1;
        }

        internal PointF P1
        {
            get
            {
                return new PointF(X1, Y1);
            }
        }
        internal PointF P2
        {
            get
            {
                return new PointF(X2, Y2);
            }
        }
        internal PointF PE
        {
            get
            {
                return new PointF(XE, YE);
            }
        }
        internal PointF PM
        {
            get
            {
                // Midpoint of the [T1, T2] stretch. With P1 (0, 0), P2 (10, 20), T1 0 and T2 0.5,
                // t is 0.25 and PM is (2.5, 5).
                var t = (T1 + T2) / 2;
                return new PointF((X2 - X1) * t + X1, (Y2 - Y1) * t + Y1);
            }
        }
    }

    internal struct IntersectF
    {
        internal PointF P;
        internal float L1T;
        internal float L2T;

        /// <summary>
        /// Never assigned here, so it holds the default struct value.
        /// </summary>
        internal static IntersectF Empty;

        internal IntersectF(float x, float y, float l1t, float l2t)
        {
            P = new PointF(x, y);
            L1T = l1t;
            L2T = l2t;
        }
    }
}
