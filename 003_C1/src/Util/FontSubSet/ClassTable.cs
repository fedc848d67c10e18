using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A class definition table as sorted glyph ranges, each with its class.
        /// </summary>
        internal class ClassTable
        {
            private readonly ushort[] _starts;
            private readonly ushort[] _ends;
            private readonly ushort[] _classes;

            public ClassTable(ushort[] starts, ushort[] ends, ushort[] classes)
            {
                _starts = starts;
                _ends = ends;
                _classes = classes;
            }

            /// <summary>
            /// The index of the range holding the glyph, or -1.
            /// </summary>
            public int GetIndex(int glyph)
            {
                int low = 0, high = _starts.Length - 1;
                while (low <= high)
                {
                    int mid = (low + high) >> 1;
                    if (glyph < _starts[mid])
                        high = mid - 1;
                    else if (glyph > _ends[mid])
                        low = mid + 1;
                    else
                        return mid;
                }
                return -1;
            }

            public int GetClass(int index)
            {
                return _classes[index];
            }
        }
    }
}
