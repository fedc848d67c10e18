/*
 * Icon names kept as string constants, each equal to its member name.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal static class SoundAnnotationIcon
  {
    public const string Speaker = "Speaker";
    public const string Mic = "Mic";
    public const string Ear = "Ear";
  }
}
