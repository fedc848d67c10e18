using System;
using System.Drawing;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// Float comparisons that treat values closer than <see cref="Epsilon"/> as equal, and the
	/// overlap tests of rectangles and quadrilaterals built on them.
	/// </summary>
	internal static class FC
	{
		public const double Epsilon = 1e-4;

		public static bool EQ(this float a, double b) => Math.Abs(a - b) < Epsilon;

		public static bool EQ(double a, double b) => Math.Abs(a - b) < Epsilon;

		public static bool G(double a, double b) => a - b >= Epsilon;

		public static bool GEQ(double a, double b) => a - b > -Epsilon;

		public static bool L(double a, double b) => b - a >= Epsilon;

		public static bool LEQ(double a, double b) => b - a > -Epsilon;

		/// <summary>
		/// Whether the lists hold the same quadrilaterals, corners within Epsilon.
		/// </summary>
		public static bool EQ(Quadrilateral[] a, Quadrilateral[] b)
		{
			if (a == null || b == null)
				return a == b;
			if (a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
			{
				if (!EQ(a[i].A, b[i].A) || !EQ(a[i].B, b[i].B) || !EQ(a[i].C, b[i].C) || !EQ(a[i].D, b[i].D))
					return false;
			}
			return true;
		}

		private static bool EQ(PointF a, PointF b) => EQ(a.X, b.X) && EQ(a.Y, b.Y);

		/// <summary>
		/// The length of the overlap of the ranges [a1, a2] and [b1, b2], 0 when they do not overlap.
		/// </summary>
		public static double GetIntersection2(double a1, double a2, double b1, double b2)
		{
			return Math.Max(0, Math.Min(a2, b2) - Math.Max(a1, b1));
		}

		/// <summary>
		/// Whether r1 holds r2, edges within Epsilon counting as inside.
		/// </summary>
		public static bool Contains(RectangleF r1, RectangleF r2)
		{
			return LEQ(r1.Left, r2.Left) && LEQ(r1.Top, r2.Top) && GEQ(r1.Right, r2.Right) && GEQ(r1.Bottom, r2.Bottom);
		}

		/// <summary>
		/// Whether the rectangles overlap by more than Epsilon.
		/// </summary>
		public static bool AreIntersect(this RectangleF r1, RectangleF r2)
		{
			return L(r1.Left, r2.Right) && L(r2.Left, r1.Right) && L(r1.Top, r2.Bottom) && L(r2.Top, r1.Bottom);
		}

		/// <summary>
		/// Whether two convex quadrilaterals overlap: no edge of either separates them.
		/// </summary>
		public static bool AreIntersect(Quadrilateral q1, Quadrilateral q2)
		{
			var p1 = new[] { q1.A, q1.B, q1.C, q1.D };
			var p2 = new[] { q2.A, q2.B, q2.C, q2.D };
			return !HasSeparatingEdge(p1, p2) && !HasSeparatingEdge(p2, p1);
		}

		private static bool HasSeparatingEdge(PointF[] p1, PointF[] p2)
		{
			for (int i = 0; i < 4; i++)
			{
				var a = p1[i];
				var b = p1[(i + 1) % 4];
				double nx = b.Y - a.Y, ny = a.X - b.X;
				double min1 = double.MaxValue, max1 = double.MinValue, min2 = double.MaxValue, max2 = double.MinValue;
				foreach (var p in p1)
				{
					double d = nx * p.X + ny * p.Y;
					min1 = Math.Min(min1, d);
					max1 = Math.Max(max1, d);
				}
				foreach (var p in p2)
				{
					double d = nx * p.X + ny * p.Y;
					min2 = Math.Min(min2, d);
					max2 = Math.Max(max2, d);
				}
				if (max1 <= min2 || max2 <= min1)
					return true;
			}
			return false;
		}
	}
}
