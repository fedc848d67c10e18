/*
 * Describes one written table by tag, offset and length, and sorts by the tag's integer value.
 */
using System;

namespace GrapeCity.Documents.Text
{
    class TableRec : IComparable<TableRec>
    {
        internal TableTag Tag;
        internal int Offset;
        internal int Length;

        public int CompareTo(TableRec other)
        {
            return (int) this.Tag - (int) other.Tag;
        }
    }
}
