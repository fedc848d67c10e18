/*
 * Image filter kinds: Raw at 0, followed by four values named after the PDF image filters
 * DCTDecode, JBIG2Decode, JPXDecode and CCITTFaxDecode.
 */
using SmartAssembly.Attributes;
using System.Reflection;

namespace GrapeCity.Documents.Pdf.Filters
{
  [DoNotObfuscateType, Obfuscation(ApplyToMembers = true)]
  internal enum ImageFilterType
  {
    Raw,
    DCTDecode,
    JBIG2Decode,
    JPXDecode,
    CCITTFaxDecode
  }
}
