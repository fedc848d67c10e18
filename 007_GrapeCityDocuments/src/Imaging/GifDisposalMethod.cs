/*
 * Numbered 0 to 3, as in the GIF format's disposal field.
 */
namespace GrapeCity.Documents.Imaging
{
	enum GifDisposalMethod
	{
		NotSpecified = 0,
		DoNotDispose,
		RestoreToBackgroundColor,
		RestoreToPrevious
	}
}
