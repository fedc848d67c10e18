/*
 * PDF function types with explicit values 0, 2, 3 and 4; no member has the value 1.
 */
namespace GrapeCity.Documents.Pdf.Functions
{
  internal enum FunctionType
	{
		Sampled = 0,
		ExponentialInterpolation = 2,
		Stitching = 3,
		PostScriptCalculator = 4
	}
}
