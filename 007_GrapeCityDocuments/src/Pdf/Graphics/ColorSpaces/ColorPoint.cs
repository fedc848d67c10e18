/*
 * An X, Y, Z float triple with exact value equality, plus a shared all-zero point named as the
 * default black. Hashing truncates each coordinate to int and combines them with XOR, which stays
 * consistent with Equals.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    [DebuggerDisplay("{X} {Y} {Z}")]
    internal struct ColorPoint : IEquatable<ColorPoint>
    {
        public float X, Y, Z;

        public ColorPoint(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static readonly ColorPoint c_DefaultBlack = new ColorPoint(0, 0, 0);

        public override bool Equals(object obj)
        {
            return obj is ColorPoint && Equals((ColorPoint)obj);
        }

        public override int GetHashCode()
        {
            // Example: (0.9, 0.5, 0.1) gives 0 ^ 0 ^ 0 = 0, and (2.7, 3.1, 0) gives 2 ^ 3 ^ 0 = 1.
            return (int)X ^ (int)Y ^ (int)Z;
        }


        public bool Equals(ColorPoint other)
        {
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        public static bool operator ==(ColorPoint v1, ColorPoint v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(ColorPoint v1, ColorPoint v2)
        {
            return !(v1 == v2);
        }
    }

}
