/*
 * Result of checking a TIFF frame. Success is 0, and each other value names one reason the frame
 * cannot be read, such as a missing color map or a zero-sized tile.
 */
namespace GrapeCity.Documents.Imaging
{
	enum TiffValidationResult
	{
		Success,
		IncompatibleCompressionScheme,
		MissingColorMap,
		MoreThanOneSamplePerPixel,
		NoStripOffsetsOrByteCounts,
		NoTileOffsetsOrByteCounts,
		TileWidthIsNotMultipleOf16,
		UnexpectedBitsPerSample,
		UnexpectedExtraSamples,
		UnsupportedCompressionScheme,
		UnsupportedDifferencingPredictor,
		UnsupportedFillOrder,
		UnsupportedIndexedFormat,
		UnsupportedPhotometricInterpretation,
		UnsupportedRGBFormat,
		ZeroSizedFrameTile,
		ZeroSizedTiffFrame
	}
}
