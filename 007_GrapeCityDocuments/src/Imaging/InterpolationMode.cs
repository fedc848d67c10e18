/*
 * Resampling filters for scaling; Downscale is a separate mode for shrinking.
 */
namespace GrapeCity.Documents.Imaging
{
	enum InterpolationMode
	{
		NearestNeighbor = 0,
		Linear = 1,
		Cubic = 2,
		Downscale = 3
	}
}
