/*
 * Bridges this library's drawing types to the C1 interop types that the path sink takes. The
 * point, size, rectangle and color helpers return their argument unchanged. The arc and matrix
 * converters copy fields across and cast enums by numeric value.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Drawing
{
	internal static class ArcSegmentExt
	{
		/// <summary>
		/// Each enum cast maps by underlying numeric value, so the ArcSize and SweepDirection
		/// members on both sides must line up; the rotation angle is copied as it is.
		/// </summary>
		public static C1.Win.Document.Util.ArcSegment ToC1ArcSegment(this ArcSegment arc)
		{
			return new C1.Win.Document.Util.ArcSegment
			{
				ArcSize = (C1.Win.Document.Util.ArcSize)arc.ArcSize,
				Point = (C1.Win.Interop.Point)PointFExt.ToC1Point(arc.Point),
				RotationAngle = arc.RotationAngle,
				Size = (C1.Win.Interop.Size)SizeFExt.ToC1Size(arc.Size),
				SweepDirection = (C1.Win.Document.Util.SweepDirection)arc.SweepDirection
			};
		}
	}

	internal static class PointFExt
	{
		/// <summary>
		/// Returns the point unchanged; the nullable overload also passes null through unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PointF ToC1Point(this PointF point)
		{
			return point;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PointF? ToC1Point(this PointF? point)
		{
			return point;
		}
	}

	internal static class SizeFExt
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static SizeF ToC1Size(this SizeF size)
		{
			return size;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static SizeF? ToC1Size(this SizeF? size)
		{
			return size;
		}
	}

	internal static class RectangleFExt
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static RectangleF ToC1Rect(this RectangleF rect)
		{
			return rect;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static RectangleF? ToC1Rect(this RectangleF? rect)
		{
			return rect;
		}
	}

	internal static class ColorExt
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Color FromC1Color(this Color color)
		{
			return color;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Color ToC1Color(this Color color)
		{
			return color;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Color? ToC1Color(this Color? color)
		{
			return color;
		}
	}

	internal static class Matrix3x2Ext
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static C1.Win.Interop.Matrix ToC1Matrix(this System.Numerics.Matrix3x2 matrix)
		{
			// Copies the six elements in row order M11, M12, M21, M22, M31, M32, so the last two
			// carry the translation.
			return new C1.Win.Interop.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static C1.Win.Interop.Matrix? ToC1Matrix(this System.Numerics.Matrix3x2? matrix)
		{
			// A null matrix stays null; it does not become an identity or zero matrix.
			if (matrix == null)
				return null;
			return matrix.Value.ToC1Matrix();
		}
	}
}
