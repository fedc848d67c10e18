/*
 * Parses a 'MERG' table into a merge class count, a square matrix of merge-entry bytes and an
 * array of class definition tables. It can start from a raw pointer with a length or from a
 * managed byte array. Both constructors hand the data to BinaryTable and then share InitData for
 * field parsing.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
namespace GrapeCity.Documents.Text.OpenType
{
    //@C1IgnoreNamespace
    internal class MergeTable :BinaryTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private byte[] _mergeEntries;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private TU.ClassDefTable[] _classDefTables;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private int _mergeClassCount;

        //@C1IgnoreNamespace
        internal unsafe MergeTable(byte* p, int length)
            : base(p, length, TableTag.MERG)
        {
            InitData(p);
        }

        //@C1IgnoreNamespace
        internal unsafe MergeTable(byte[] bytes)
            : base(bytes, TableTag.MERG)
        {
            // Pinning the array keeps the pointer valid for the whole of InitData; the pin is
            // released when the statement ends.
            fixed(byte* pData = bytes)
                InitData(pData);
        }

        //@C1IgnoreExcess
        public int MergeClassCount 
        { 
            get 
            {
                return _mergeClassCount;
            }
        }

        //@C1IgnoreExcess
        public byte[] MergeEntries 
        { 
            get 
            {
                return _mergeEntries;
            }
        }

        //@C1IgnoreExcess
        public TU.ClassDefTable[] ClassDefTables 
        { 
            get 
            {
                return _classDefTables;
            }
        }

        private unsafe void InitData(byte* p)
        {
            // The class count is at offset 2, after a 2-byte version that is not read.
            int mergeClassCount = BE.ReadUSHORT_Int(p + 2);
            _mergeClassCount = mergeClassCount;
            // The matrix holds one byte per ordered pair of classes. Example: 3 classes give 9
            // bytes, read from the offset stored at offset 4.
            mergeClassCount *= mergeClassCount;
            _mergeEntries = U.ReadBytes(p + BE.ReadUSHORT_Int(p + 4), mergeClassCount);

            int classDefCount = BE.ReadUSHORT_Int(p + 6);
            _classDefTables = new TU.ClassDefTable[classDefCount];
            byte* ptable = p;
            // The offset at 8 points to an array of 2-byte offsets. Each of those is added to
            // ptable, the table start, rather than to the array position.
            p += BE.ReadUSHORT_Int(p + 8);
            for (int i = 0; i < classDefCount; i++)
            {
                _classDefTables[i] =
                    new TU.ClassDefTable(ptable + BE.ReadUSHORT_Int(p), true);
                p += 2;
            }
        }
    }
}
