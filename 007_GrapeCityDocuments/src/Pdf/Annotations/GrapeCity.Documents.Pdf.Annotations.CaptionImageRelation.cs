/*
 * Seven caption and icon placements for an annotation appearance, valued 0 to 6 in declared order.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum CaptionImageRelation
  {
    CaptionOnly,
    ImageOnly,
    CaptionBelowIcon,
    CaptionAboveIcon,
    CaptionAtRight,
    CaptionAtLeft,
    CaptionOverlaid,
  }
}
