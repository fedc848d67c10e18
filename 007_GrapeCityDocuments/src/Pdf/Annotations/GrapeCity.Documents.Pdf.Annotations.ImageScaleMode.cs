/*
 * Four choices for when an image is scaled: always, when bigger, when smaller, or never.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum ImageScaleMode
  {
    Always,
    Bigger,
    Smaller,
    Never,
  }
}
