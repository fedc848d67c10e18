using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// The A command: an elliptical arc, added to a path as Bézier curves.
	/// </summary>
	public class SvgArcSegment : SvgPathSegment
	{
		/// <summary>Initializes an arc.</summary>
		internal SvgArcSegment(PointF start, float radiusX, float radiusY, float angle, SvgArcSize size, SvgArcSweep sweep, PointF end)
		{
			Start = start;
			End = end;
			RadiusX = Math.Abs(radiusX);
			RadiusY = Math.Abs(radiusY);
			Angle = angle;
			Size = size;
			Sweep = sweep;
		}

		/// <summary>Gets the horizontal radius.</summary>
		public float RadiusX { get; private set; }

		/// <summary>Gets the vertical radius.</summary>
		public float RadiusY { get; private set; }

		/// <summary>Gets the rotation of the ellipse, in degrees.</summary>
		public float Angle { get; private set; }

		internal SvgArcSize Size { get; private set; }

		internal SvgArcSweep Sweep { get; private set; }

		/// <summary>
		/// Adds the arc; an arc with a zero radius is a line, one that ends where it starts adds nothing.
		/// </summary>
		public override void AddToPath(GraphicsPath path)
		{
			if (Start == End)
				return;
			if (RadiusX == 0 || RadiusY == 0)
			{
				path.AddLine(Start, End);
				return;
			}
			// Endpoint to center form (SVG implementation notes, F.6.5).
			double phi = Angle * Math.PI / 180, cos = Math.Cos(phi), sin = Math.Sin(phi);
			double dx = (Start.X - End.X) / 2.0, dy = (Start.Y - End.Y) / 2.0;
			double x1 = cos * dx + sin * dy, y1 = -sin * dx + cos * dy;
			double rx = RadiusX, ry = RadiusY;
			double lambda = x1 * x1 / (rx * rx) + y1 * y1 / (ry * ry);
			if (lambda > 1)
			{
				rx *= Math.Sqrt(lambda);
				ry *= Math.Sqrt(lambda);
			}
			double num = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
			double root = Math.Sqrt(Math.Max(0, num / (rx * rx * y1 * y1 + ry * ry * x1 * x1)));
			if ((Size == SvgArcSize.Large) == (Sweep == SvgArcSweep.Positive))
				root = -root;
			double cx1 = root * rx * y1 / ry, cy1 = -root * ry * x1 / rx;
			double cx = cos * cx1 - sin * cy1 + (Start.X + End.X) / 2.0;
			double cy = sin * cx1 + cos * cy1 + (Start.Y + End.Y) / 2.0;
			double theta = VectorAngle(1, 0, (x1 - cx1) / rx, (y1 - cy1) / ry);
			double delta = VectorAngle((x1 - cx1) / rx, (y1 - cy1) / ry, (-x1 - cx1) / rx, (-y1 - cy1) / ry);
			if (Sweep == SvgArcSweep.Negative && delta > 0)
				delta -= 2 * Math.PI;
			else if (Sweep == SvgArcSweep.Positive && delta < 0)
				delta += 2 * Math.PI;

			// Each piece of at most 90 degrees is one cubic curve.
			int pieces = (int)Math.Ceiling(Math.Abs(delta) / (Math.PI / 2));
			double step = delta / pieces;
			double t = 4.0 / 3.0 * Math.Tan(step / 4);
			PointF p0 = Start;
			for (int i = 0; i < pieces; i++)
			{
				double a1 = theta + i * step, a2 = a1 + step;
				PointF c1 = Point(cx, cy, rx, ry, cos, sin, Math.Cos(a1) - t * Math.Sin(a1), Math.Sin(a1) + t * Math.Cos(a1));
				PointF c2 = Point(cx, cy, rx, ry, cos, sin, Math.Cos(a2) + t * Math.Sin(a2), Math.Sin(a2) - t * Math.Cos(a2));
				PointF p3 = i == pieces - 1 ? End : Point(cx, cy, rx, ry, cos, sin, Math.Cos(a2), Math.Sin(a2));
				path.AddBezier(p0, c1, c2, p3);
				p0 = p3;
			}
		}

		private static PointF Point(double cx, double cy, double rx, double ry, double cos, double sin, double ux, double uy)
		{
			double x = rx * ux, y = ry * uy;
			return new PointF((float)(cos * x - sin * y + cx), (float)(sin * x + cos * y + cy));
		}

		private static double VectorAngle(double ux, double uy, double vx, double vy)
		{
			return Math.Atan2(ux * vy - uy * vx, ux * vx + uy * vy);
		}
	}
}
