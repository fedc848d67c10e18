/*
 * NoDithering is 0; values 1 to 8 name error-diffusion kernels.
 */
namespace GrapeCity.Documents.Imaging
{
	enum DitheringMethod
	{
		NoDithering = 0,
		FloydSteinberg,
		JarvisJudiceNinke,
		Stucki,
		Atkinson,
		Burkes,
		Sierra,
		TwoRowSierra,
		SierraLite
	}
}
