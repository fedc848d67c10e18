/*
 * Sound sample encodings as string constants equal to their member names; muLaw begins with a
 * lower-case m.
 */
namespace GrapeCity.Documents.Pdf
{
  internal static class SoundEncodingFormat
  {
    public const string Raw = "Raw";
    public const string Signed = "Signed";
    public const string muLaw = "muLaw";
    public const string ALaw = "ALaw";
  }
}
