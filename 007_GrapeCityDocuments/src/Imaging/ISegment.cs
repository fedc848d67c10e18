/*
 * Path segment that ends at EndPoint and appends its drawing points to a list, with or without a
 * matrix applied.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
	interface ISegment
	{
		PointF EndPoint { get; }

		void AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix);

		void AppendDrawingPoints(List<PointF> drawingPoints);
	}
}
