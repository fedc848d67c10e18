namespace GrapeCity.Documents.Imaging.Jpeg2k
{
  /// <summary>
  /// Extends MultiResImgData with CbULX and CbULY getters and a SubbandSyn tree lookup keyed by t
  /// and c.
  /// </summary>
  internal interface InvWTData : MultiResImgData
  {
    int CbULX { get; }

    int CbULY { get; }

    SubbandSyn getSynSubbandTree(int t, int c);
  }
}
