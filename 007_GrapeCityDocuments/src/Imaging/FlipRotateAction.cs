/*
 * Eight orientation changes: no change, plus seven flips and rotations.
 */
namespace GrapeCity.Documents.Imaging
{
	enum FlipRotateAction
	{
		None,
		Rotate90,
		Rotate180,
		Rotate270,
		FlipHorizontal,
		FlipHRotate90,
		FlipHRotate270,
		FlipVertical
	}
}
