/*
 * An IImage that is also disposable, adding inline and image-mask flags, a cache key, and a
 * GcBitmap built from an unmasked color and a masked color.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Pdf
{
  internal interface IPdfImage : IImage, IDisposable
  {
    bool InlineImage { get; }
    bool ImageMask { get; }

    GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor);
    object GetCacheKey();
  }
}
