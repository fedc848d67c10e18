/*
 * Hit-test result: a map position, its bounds, and whether the point lies inside.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal struct HitTestInfo
	{
		public MapPos Pos;

		public Quadrilateral Bounds;

		public bool IsInside;
	}
}
