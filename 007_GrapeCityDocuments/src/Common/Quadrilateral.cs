/*
 * Holds the four corner points of a quadrilateral, which need not be a rectangle. It can translate
 * the corners in place or into a new value, scale them about the origin, report their bounding
 * rectangle and compare by value. Corners are kept in the order bottom-left, top-left, top-right,
 * bottom-right, which is the order both constructors and ToString use.
 */
using System;
using System.Drawing;

namespace GrapeCity.Documents.Common
{
  internal struct Quadrilateral : IEquatable<Quadrilateral>
  {
    public PointF A;
    public PointF B;
    public PointF C;
    public PointF D;

    public Quadrilateral(PointF bottomLeft, PointF topLeft, PointF topRight, PointF bottomRight)
    {
      A = bottomLeft;
      B = topLeft;
      C = topRight;
      D = bottomRight;
    }

    public Quadrilateral(RectangleF rect)
    {
      // With RectangleF, Top is Y and Bottom is Y plus Height, so rect (10, 20, 30, 40) gives A
      // (10, 60), B (10, 20), C (40, 20) and D (40, 60).
      A = new PointF(rect.Left, rect.Bottom);
      B = new PointF(rect.Left, rect.Top);
      C = new PointF(rect.Right, rect.Top);
      D = new PointF(rect.Right, rect.Bottom);
    }

    public void Offset(float x, float y)
    {
      A.X += x;
      A.Y += y;
      B.X += x;
      B.Y += y;
      C.X += x;
      C.Y += y;
      D.X += x;
      D.Y += y;
    }

    public void Multiply(float x, float y)
    {
      // Scales each coordinate about the origin, not about the shape's centre; a negative factor
      // mirrors the corners.
      A = new PointF(A.X * x, A.Y * y);
      B = new PointF(B.X * x, B.Y * y);
      C = new PointF(C.X * x, C.Y * y);
      D = new PointF(D.X * x, D.Y * y);
    }

    public RectangleF ToRect()
    {
      // Builds the axis-aligned box around all four corners, whatever their order; corners (0,0),
      // (5,2), (3,8) and (-1,4) give left -1, top 0, width 6 and height 8.
      float left = Math.Min(Math.Min(Math.Min(A.X, B.X), C.X), D.X);
      float top = Math.Min(Math.Min(Math.Min(A.Y, B.Y), C.Y), D.Y);
      float right = Math.Max(Math.Max(Math.Max(A.X, B.X), C.X), D.X);
      float bottom = Math.Max(Math.Max(Math.Max(A.Y, B.Y), C.Y), D.Y);
      return new RectangleF(left, top, right - left, bottom - top);
    }

    public override string ToString()
    {
      return "{BL=" + this.A.ToString() + ",TL=" + this.B.ToString() + ",TR=" + this.C.ToString() + ",BR=" + this.D.ToString() + "}";
    }

    public override bool Equals(object obj)
    {
      return obj is Quadrilateral && this.Equals((Quadrilateral) obj);
    }

    public override int GetHashCode()
    {
      return this.A.GetHashCode() & this.B.GetHashCode() ^ this.C.GetHashCode() ^ this.D.GetHashCode();
    }

    public bool Equals(Quadrilateral other)
    {
      // Compares corner by corner with exact float equality, so the same shape listed from a
      // different starting corner is not equal.
      if (this.A == other.A && this.B == other.B && this.C == other.C)
        return this.D == other.D;
      return false;
    }

    public static Quadrilateral Offset(Quadrilateral q, float x, float y)
    {
      return new Quadrilateral(new PointF(q.A.X + x, q.A.Y + y), new PointF(q.B.X + x, q.B.Y + y), new PointF(q.C.X + x, q.C.Y + y), new PointF(q.D.X + x, q.D.Y + y));
    }

    public static implicit operator Quadrilateral(RectangleF rect)
    {
      return new Quadrilateral(rect);
    }

    public static bool operator ==(Quadrilateral v1, Quadrilateral v2)
    {
      return v1.Equals(v2);
    }

    public static bool operator !=(Quadrilateral v1, Quadrilateral v2)
    {
      return !v1.Equals(v2);
    }
  }
}
