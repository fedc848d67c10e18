/*
 * Integer codes for wavelet filter kinds: W9X7 is 0, W5X3 is 1 and CUSTOM is -1.
 */
namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  internal struct FilterTypes_Fields
  {
    public const int W9X7 = 0;
    public const int W5X3 = 1;
    public const int CUSTOM = -1;
  }
}
