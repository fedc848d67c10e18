/*
 * A figure carrying its own Transform; TransformedPoints and the min and max X and Y values
 * describe it after transformation. Flatten can take an extra world transform.
 */
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
	interface IFigure
	{
		bool Closed { get; }

		Matrix3x2 Transform { get; set; }

		int MaxIntersections { get; }

		IFigure Clone();

		void Reverse();

		bool Flatten(Matrix3x2 worldTransform);

		[EditorBrowsable(EditorBrowsableState.Never)]
		bool Flatten();

		PointF[] TransformedPoints { get; }

		float TransformedMinX { get; }

		float TransformedMaxX { get; }

		float TransformedMinY { get; }

		float TransformedMaxY { get; }
	}
}
