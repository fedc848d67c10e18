/*
 * String constants naming associated file relationships, each equal to its member name, including
 * Unspecified.
 */
namespace GrapeCity.Documents.Pdf
{
  internal static class AFRelationship
  {
    public const string Source = "Source";
    public const string Data = "Data";
    public const string Alternative = "Alternative";
    public const string Supplement = "Supplement";
    public const string Unspecified = "Unspecified";
  }
}
