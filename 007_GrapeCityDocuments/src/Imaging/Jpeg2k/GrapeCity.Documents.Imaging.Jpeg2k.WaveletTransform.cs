namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  /// <summary>
  /// Extends ImgData with a reversibility check taken per t and c pair and an implementation type
  /// taken per c alone.
  /// </summary>
  internal interface WaveletTransform : ImgData
  {
    bool isReversible(int t, int c);

    int getImplementationType(int c);
  }
}
