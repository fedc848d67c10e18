/*
 * Compares byte lists by content and hashes them by content, so byte arrays and other IList<byte>
 * values can serve as dictionary or set keys. The single shared Instance backs both the static
 * check and the comparer interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Util
{
    class BytesComparer : IEqualityComparer<IList<byte>>
    {
        public static bool AreEqual(IList<byte> x, IList<byte> y)
        {
            // Null and empty lists count as equal to each other here, and a null or empty list
            // never equals a non-empty one.
            var xNil = x == null || x.Count <= 0;
            var yNil = y == null || y.Count <= 0;
            if (xNil && yNil)
                return true;
            if (xNil ^ yNil)
                return false;
            return Instance.Equals(x, y);
        }

        public static readonly BytesComparer Instance = new BytesComparer();

        BytesComparer()
        {
        }
        public bool Equals(IList<byte> x, IList<byte> y)
        {
            if (x.Count != y.Count)
                return false;
            for (int i = 0; i < x.Count; i++)
            {
                if (x[i] != y[i])
                    return false;
            }
            return true;
        }

        public int GetHashCode(IList<byte> obj)
        {
            int hc = 0;
            foreach (var b in obj)
            {
                // Multiplication binds tighter than XOR, and overflow wraps in an unchecked
                // context; for {1, 2}: 0*31^1 = 1, then 1*31^2 = 29.
                hc = hc * 31 ^ b;
            }
            return hc;
        }
    }    
}
