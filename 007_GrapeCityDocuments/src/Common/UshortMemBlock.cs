/*
 * Holds a growable array of ushort values in unmanaged memory from Marshal.AllocHGlobal, two bytes
 * per element. Dispose frees it, and the finalizer frees it if Dispose was not called. The indexer
 * reads and writes the raw memory without bounds checks, and newly allocated memory is not zeroed.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Common
{
    internal unsafe class UshortMemBlock : IDisposable
    {
        public UshortMemBlock(int length)
        {
            _dataPtr = (ushort*)Marshal.AllocHGlobal(length * 2);
            _length = length;
        }

        public ushort this[int index] 
        {
            get
            {
                return _dataPtr[index];
            }
            set
            {
                _dataPtr[index] = value;
            }
        }

        public IntPtr Ptr => new IntPtr(_dataPtr);

        private void Discard()
        {
            // After freeing, the pointer is set to null, so a later Dispose or finalizer run does
            // nothing.
            if ((IntPtr) _dataPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(new IntPtr(_dataPtr));
                _dataPtr = null;
            }
        }

        public void Dispose()
        {
            Discard();
            GC.SuppressFinalize(this);
        }

        ~UshortMemBlock()
        {
            Discard();
        }

        public void EnsureHasLength(int length)
        {
            if (_length < length)
            {
                // Growing frees the old block before allocating, so existing contents are lost
                // rather than copied. The new size at least doubles: a block of length 100 asked
                // to hold 150 becomes 200.
                Discard();
                length = Math.Max(length, _length * 2);
                _dataPtr = (ushort*)Marshal.AllocHGlobal(length * 2);
                _length = length;
            }
        }
        
        private ushort* _dataPtr;
        private int _length;
    }
}
