/*
 * A COM import of an IUnknown-based interface identified by its GUID. Member order must match the
 * COM vtable, so members cannot be reordered, inserted or removed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
namespace C1.Win.Input.GrapeCity.Core
{
    /// <exclude />
    [Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IFELanguage
    {
        int Open();
        int Close();

        /// <summary>
        /// PreserveSig hands back the raw HRESULT as the int result. The other methods lack it, so
        /// they throw on failure HRESULTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetJMorphResult(
          int dwRequest,
          int dwCMode,
          int cwchInput,
          nint pwchInput,
          nint pfCInfo,
          out nint ppResult);
        int GetConversionModeCaps(out int caps);
        int GetPhonetic(string str, int start, int length, out string phonetic);
        int GetConversion(string str, int start, int length, out string result);
    }
}
