/*
 * Adds GetRenderImage, whose out flag disposeAfterUsage tells the caller whether to dispose the
 * returned GcBitmap after use.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using System.Drawing;

namespace GrapeCity.Documents.Pdf
{
  internal interface IPdfImageEx : IPdfImage
  {
    GcBitmap GetRenderImage(Color currentUnmaskedColor, Color maskedColor, out bool disposeAfterUsage);
  }
}
