/*
 * Seven shading types valued 1 to 7 explicitly, which leaves the default 0 unnamed.
 */
namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
	internal enum ShadingType
	{
		FunctionBased = 1,
		AxialShading = 2,
		RadialShading = 3,
		FreeFormGouraudShadedTriangleMesh = 4,
		LatticeFormGouraudShadedTriangleMesh = 5,
		CoonsPatchMesh = 6,
		TensorProductPatchMesh = 7
	}
}
