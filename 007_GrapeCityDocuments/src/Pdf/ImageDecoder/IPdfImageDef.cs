/*
 * Describes an image's data: size, bits per component, color space, decode and matte arrays, mask
 * and soft mask, an image-mask flag, and a method returning its IPdfStream.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Graphics.Patterns;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
  internal interface IPdfImageDef
  {
    int Width { get; }
    int Height { get; }
    int BitsPerComponent { get; }
    ColorSpace ColorSpace { get; }
    float[] Decode { get; }
    /// <summary>
    /// Mask is typed object, so a reader has to check its runtime type before using it.
    /// </summary>
    object Mask { get; }
    PdfImage SoftMask { get; }

    IPdfStream GetStream();

    bool IsImageMask { get; }
    float[] Matte { get; }
  }
}
