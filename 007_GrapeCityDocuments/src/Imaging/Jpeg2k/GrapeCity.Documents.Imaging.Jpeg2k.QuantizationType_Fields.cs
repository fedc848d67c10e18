namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  /// <summary>
  /// Q_TYPE_SCALAR_DZ has no initializer, so it holds the int default 0, and because it is static
  /// readonly rather than const it is read at run time.
  /// </summary>
  internal struct QuantizationType_Fields
  {
    public static readonly int Q_TYPE_SCALAR_DZ;
  }
}
