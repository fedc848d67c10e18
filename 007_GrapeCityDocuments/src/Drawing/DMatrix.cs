/*
 * Converts between a System.Numerics 3x2 affine matrix and a decomposed form made of translation,
 * rotation, scale and skew, and adds extension methods that map points, rectangles and
 * quadrilaterals through a matrix. ToMatrix builds a matrix from the seven fields, and TryCreate
 * splits a matrix's rows back into them. The extensions all go through Vector2.Transform.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Drawing
{
	internal struct DMatrix
	{
		public float TranslationX;
		public float TranslationY;
		public float Rotation;
		public float ScaleX;
		public float ScaleY;
		public float SkewX;
		public float SkewY;

		public override string ToString()
		{
			return string.Format("TranslationX={0}, TranslationY={1}, Rotation={2}, ScaleX={3}, ScaleY={4}, SkewX={5}, SkewY={6}",
				TranslationX, TranslationY, Rotation, ScaleX, ScaleY, SkewX, SkewY);
		}

		/// <summary>
		/// The products are built left to right, so under the row-vector convention of
		/// System.Numerics a point is skewed first, then scaled, then rotated, and last translated.
		/// </summary>
		public Matrix3x2 ToMatrix()
		{
			return Matrix3x2.Multiply(
				Matrix3x2.Multiply(
				Matrix3x2.Multiply(Matrix3x2.CreateSkew(SkewX, SkewY), Matrix3x2.CreateScale(ScaleX, ScaleY)), Matrix3x2.CreateRotation(Rotation)), Matrix3x2.CreateTranslation(TranslationX, TranslationY));
		}

		public static bool TryCreate(Matrix3x2 m, out DMatrix dm)
		{
			var m11 = m.M11;
			var m12 = m.M12;
			var m21 = m.M21;
			var m22 = m.M22;
			var m31 = m.M31;
			var m32 = m.M32;
			var d = m11 * m22 - m12 * m21;

			dm = new DMatrix();
			dm.TranslationX = m31;
			dm.TranslationY = m32;

			// When the first row is nonzero, its length becomes ScaleX and its angle becomes the
			// rotation. ScaleY is the determinant divided by that length, and SkewX comes from the
			// first row's projection onto the second. The identity matrix gives sqrt=1,
			// Rotation=0, ScaleX=ScaleY=1 and SkewX=atan(0)=0, and a 2-by-3 scale gives ScaleX=2
			// and ScaleY=6/2=3.
			if (m11 != 0 || m12 != 0)
			{
				var sqrt = (float)Math.Sqrt(m11 * m11 + m12 * m12);
				dm.Rotation = (float)(m12 > 0 ? Math.Acos(m11 / sqrt) : -Math.Acos(m11 / sqrt));
				dm.ScaleX = sqrt;
				dm.ScaleY = d / sqrt;
				dm.SkewX = (float)Math.Atan((m11 * m21 + m12 * m22) / (sqrt * sqrt));
				dm.SkewY = 0;
			}
			else if (m21 != 0 || m22 != 0)
			{
				// Otherwise the second row supplies the scale and the angle, and the skew goes to
				// SkewY. When all four linear terms are zero, only the translation is filled in
				// and the method still returns true.
				var sqrt = (float) Math.Sqrt(m21 * m21 + m22 * m22);
				dm.Rotation = (float)(Math.PI / 2 - (m22 > 0 ? Math.Acos(-m21/sqrt) : -Math.Acos(m21/sqrt)));
				dm.ScaleX = d / sqrt;
				dm.ScaleY = sqrt;
				dm.SkewX = 0;
				dm.SkewY = (float)Math.Atan((m11 * m21 + m12 * m22) / (sqrt * sqrt));
			}
			
			return true;
		}
	}

	internal static class Extensions
	{
		public static PointF Transform(this Matrix3x2 m, float x, float y)
		{
			var r = Vector2.Transform(new Vector2(x, y), m);
			return new PointF(r.X, r.Y);
		}

		public static PointF Transform(this Matrix3x2 matrix, PointF p)
		{
			var r = Vector2.Transform(new Vector2(p.X, p.Y), matrix);
			return new PointF(r.X, r.Y);
		}

		/// <summary>
		/// The corners are passed in left-bottom, left-top, right-top, right-bottom order, so a
		/// rotated or skewed rectangle keeps all four points instead of collapsing to an
		/// axis-aligned box.
		/// </summary>
		public static Quadrilateral Transform(this Matrix3x2 matrix, RectangleF r)
		{
			return new Quadrilateral(
				matrix.Transform(new PointF(r.Left, r.Bottom)),
				matrix.Transform(new PointF(r.Left, r.Top)),
				matrix.Transform(new PointF(r.Right, r.Top)),
				matrix.Transform(new PointF(r.Right, r.Bottom)));
		}

		public static Quadrilateral Transform(this Matrix3x2 matrix, Quadrilateral q)
		{
			return new Quadrilateral(
				matrix.Transform(q.A),
				matrix.Transform(q.B),
				matrix.Transform(q.C),
				matrix.Transform(q.D));
		}
	}
}
