/*
 * Combines WaveletTransform and ImgData and adds only a write-only ImgResLevel setter.
 */
namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  internal interface InvWT : WaveletTransform, ImgData
  {
    int ImgResLevel { set; }
  }
}
