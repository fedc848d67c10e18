namespace GrapeCity.Documents.Imaging.SixLabors.MetaData
{
  /// <summary>
  /// Byte-sized resolution unit codes 0 to 3, where 0 is AspectRatio rather than a physical unit.
  /// </summary>
  internal enum PixelResolutionUnit : byte
  {
    AspectRatio = 0,
    PixelsPerInch = 1,
    PixelsPerCentimeter = 2,
    PixelsPerMeter = 3,
  }
}
