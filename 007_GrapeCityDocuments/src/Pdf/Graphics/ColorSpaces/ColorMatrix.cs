/*
 * A 3x3 float matrix with value equality, laid out as rows a, b and c of X, Y and Z entries, as
 * the debugger display shows. Equality compares all nine entries exactly. The hash truncates each
 * entry to int before combining them with XOR, so matrices that are equal under Equals always
 * share a hash.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    [DebuggerDisplay(
        "|{Xa} {Ya} {Za}|" +
        " |{Xb} {Yb} {Zb}|" +
        " |{Xc} {Yc} {Zc}|"
)]
    internal struct ColorMatrix : IEquatable<ColorMatrix>
    {
        public float Xa;
        public float Ya;
        public float Za;

        public float Xb;
        public float Yb;
        public float Zb;

        public float Xc;
        public float Yc;
        public float Zc;

        public ColorMatrix(
            float xa, float ya, float za,
            float xb, float yb, float zb,
            float xc, float yc, float zc)
        {
            Xa = xa;
            Ya = ya;
            Za = za;

            Xb = xb;
            Yb = yb;
            Zb = zb;

            Xc = xc;
            Yc = yc;
            Zc = zc;
        }

        public override bool Equals(object obj)
        {
            return obj is ColorMatrix && Equals((ColorMatrix)obj);
        }

        /// <summary>
        /// Truncation makes small entries collide: every entry strictly between -1 and 1
        /// contributes 0. A matrix made only of fractions such as 0.5 and 0.25 therefore hashes the
        /// same as the zero matrix.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Xa ^ (int)Ya ^ (int)Za ^ (int)Xb ^ (int)Yb ^ (int)Zb ^ (int)Xc ^ (int)Yc ^ (int)Zc;
        }

        /// <summary>
        /// Exact float comparison with no tolerance, so results of arithmetic that differ in the
        /// last bit are unequal. A NaN entry makes a matrix unequal even to itself.
        /// </summary>
        public bool Equals(ColorMatrix other)
        {
            return
                Xa == other.Xa && Ya == other.Ya && Za == other.Za &&
                Xb == other.Xb && Yb == other.Yb && Zb == other.Zb &&
                Xc == other.Xc && Yc == other.Yc && Zc == other.Zc;
        }

        public static bool operator ==(ColorMatrix v1, ColorMatrix v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(ColorMatrix v1, ColorMatrix v2)
        {
            return !(v1 == v2);
        }

    }
}
