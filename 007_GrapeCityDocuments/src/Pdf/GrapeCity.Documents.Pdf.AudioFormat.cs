/*
 * Audio formats, with Auto at 0 ahead of Wav and Aiff.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum AudioFormat
  {
    Auto,
    Wav,
    Aiff,
  }
}
