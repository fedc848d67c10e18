using System;
using GrapeCity.Documents.Common;
using System.Drawing;
using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
  static class Util
  {
    private const float c_ZeroTolerance = 0.000001f;

    private static float VectorLength(PointF vector)
    {
      return (float)Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
    }
    private static PointF NormalizeVector(PointF vector)
    {
      float len = VectorLength(vector);

      if (len > c_ZeroTolerance)
      {
        float fInvLen = 1.0f / len;

        vector.X *= fInvLen;
        vector.Y *= fInvLen;
      }

      return vector;
    }

    public const float c_ToRadians = (float)Math.PI / 180;
    public const float c_ToDegrees = 180 / (float)Math.PI;

    public const float c_Angle45 = (float)Math.PI / 4;

    public static readonly float c_Cos45 = (float)Math.Cos(c_Angle45);
    public static readonly float c_Sin45 = (float)Math.Sin(c_Angle45);

    static void CheckPolyPoint(PointF p, PointF p1, PointF p2, ref bool result)
    {
      if ((((p1.Y >= p.Y) != (p2.Y >= p.Y)) && (p.X <= (p2.X - p1.X) * (p.Y - p1.Y) / (p2.Y - p1.Y) + p1.X)))
        result = !result;
    }

    public static Color GetDarkColor(Color baseColor, float factor)
    {
      return Color.FromArgb((int)System.Math.Round(baseColor.R * (1 - factor)), (int)System.Math.Round(baseColor.G * (1 - factor)),
        (int)System.Math.Round(baseColor.B * (1 - factor)));
    }

    public static Color GetTintColor(Color baseColor, float factor)
    {
      return Color.FromArgb((int)System.Math.Round(baseColor.R + (255 - baseColor.R) * factor),
        (int)System.Math.Round(baseColor.G + (255 - baseColor.G) * factor), (int)System.Math.Round(baseColor.B + (255 - baseColor.B) * factor));
    }

    public static void UpdateCornerCoords(PointF pt, ref PointF topLeft, ref PointF bottomRight)
    {
      topLeft.X = Math.Min(topLeft.X, pt.X);
      topLeft.Y = Math.Min(topLeft.Y, pt.Y);
      bottomRight.X = Math.Max(bottomRight.X, pt.X);
      bottomRight.Y = Math.Max(bottomRight.Y, pt.Y);
    }

    public static float AngleBetween(PointF vector1, PointF vector2)
    {
      NormalizeVector(vector1);
      NormalizeVector(vector2);

      double result = Math.Atan2(vector2.Y, vector2.X) - Math.Atan2(vector1.Y, vector1.X);

      if (result > Math.PI)
        result -= 2.0 * Math.PI;
      else if (result < -Math.PI)
        result += 2.0 * Math.PI;

      return (float)result;
    }

    #region ArcSegment support

    public static ArcSegment GetArcSegment(RectangleF bounds, float startAngle, float sweepAngle)
    {
      float endAngle = startAngle + sweepAngle;

      var arcElement = new ArcSegment();
      arcElement.Point = GetPointsByAngle(bounds, endAngle);
      arcElement.Size = new SizeF(bounds.Width / 2, bounds.Height / 2);
      arcElement.SweepDirection = sweepAngle > 0 ? SweepDirection.Clockwise : SweepDirection.CounterClockwise;
      arcElement.RotationAngle = 0;
      arcElement.ArcSize = Math.Abs(sweepAngle) < 180 ? ArcSize.Small : ArcSize.Large;
      return arcElement;
    }

    public static PointF GetPointsByAngle(RectangleF bounds, float angle)
    {
      // normalize angle
      if (angle < 0)
        angle = angle % 360 + 360;
      else
        angle = angle % 360;

      double x, y;
      if (Math.Abs(angle - 90f) < 0.00001f)
      {
        // exactly at 90 degrees
        x = bounds.X + bounds.Width / 2;
        y = bounds.Y + bounds.Height;
        return new PointF((float)x, (float)y);
      }
      else if (Math.Abs(angle - 270f) < 0.00001f)
      {
        // exactly at 270 degrees
        x = bounds.X + bounds.Width / 2;
        y = bounds.Y;
        return new PointF((float)x, (float)y);
      }

      double a, b;
      if (bounds.Width > bounds.Height)
      {
        a = bounds.Width / 2;
        b = bounds.Height / 2;
      }
      else
      {
        a = bounds.Width / 2;
        b = bounds.Height / 2;
      }

      double a2 = Math.Pow(a, 2);
      double b2 = Math.Pow(b, 2);

      double tan = Math.Tan(angle * Math.PI / 180);

      x = Math.Sqrt((a2 * b2) / (b2 + a2 * Math.Pow(tan, 2)));
      if (angle > 90 && angle < 270)
        x = -x;

      y = x * tan;

      x += (bounds.X + bounds.Width / 2);
      y += (bounds.Y + bounds.Height / 2);
      return new PointF((float)x, (float)y);
    }
    #endregion

    #region RectangleF
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Contains(RectangleF r, PointF p)
    {
      return
        FC.GEQ(p.X, r.X) &&
        FC.L(p.X, r.Right) &&
        FC.GEQ(p.Y, r.Y) &&
        FC.L(p.Y, r.Bottom);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Contains(double min, double max, double v)
    {
      return FC.GEQ(v, min) && FC.LEQ(v, max);
    }
    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool IntersectsWith(RectangleF r, PointF p1, PointF p2)
    {
      double rr = r.Right;
      double rb = r.Bottom;
      if ((FC.L(p1.X, r.X) && FC.L(p2.X, r.X)) ||
          (FC.L(p1.Y, r.Y) && FC.L(p2.Y, r.Y)) ||
          (FC.G(p1.X, rr) && FC.G(p2.X, rr)) ||
          (FC.G(p1.Y, rb) && FC.G(p2.Y, rb)))
        return false;

      float tan = (p2.Y - p1.Y) / (p2.X - p1.X);
      double x = tan * (r.X - p1.X) + p1.Y;
      if (FC.GEQ(x, r.Y) && FC.LEQ(x, rb))
        return true;
      x = tan * (rr - p1.X) + p1.Y;
      if (FC.GEQ(x, r.Y) && FC.LEQ(x, rb))
        return true;
      double y = (r.Y - p1.Y) / tan + p1.X;
      if (FC.GEQ(y, r.X) && FC.LEQ(y, rr))
        return true;
      y = (rb - p1.Y) / tan + p1.X;
      if (FC.GEQ(y, r.X) && FC.LEQ(y, rr))
        return true;

      return false;
    }
#if !WPF
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Contains(RectangleF r1, RectangleF r2)
    {
      return Contains(r1.Left, r1.Right, r2.Left, r2.Right) &&
        Contains(r1.Top, r1.Bottom, r2.Top, r2.Bottom);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Contains(double p11, double p12, double p21, double p22)
    {
      return FC.LEQ(p11, p21) && FC.GEQ(p12, p22);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool AreIntersecting(RectangleF r1, RectangleF r2)
    {
      return AreIntersecting(r1.Left, r1.Right, r2.Left, r2.Right) &&
        AreIntersecting(r1.Top, r1.Bottom, r2.Top, r2.Bottom);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool AreIntersecting(double p11, double p12, double p21, double p22)
    {
      return FC.L(p11, p22) && FC.L(p21, p12);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool EQ(RectangleF r1, RectangleF r2)
    {
      return
        FC.EQ(r1.X, r2.X) &&
        FC.EQ(r1.Y, r2.Y) &&
        FC.EQ(r1.Width, r2.Width) &&
        FC.EQ(r1.Height, r2.Height);
    }
#endif
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Contains(PointF TL, PointF TR, PointF BR, PointF BL, PointF p)
    {
      bool result = false;
      CheckPolyPoint(p, TL, BL, ref result);
      CheckPolyPoint(p, TR, TL, ref result);
      CheckPolyPoint(p, BR, TR, ref result);
      CheckPolyPoint(p, BL, BR, ref result);
      return result;
    }
  }
}
