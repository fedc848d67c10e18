/*
 * Provides a minimal 2D affine matrix using row vectors, where a point (x, y) maps to (x*M11 +
 * y*M21 + OffsetX, x*M12 + y*M22 + OffsetY). MatrixUtil builds rotation matrices, and Multiply
 * composes transforms so that the left one is applied first.
 */
using System;
using System.ComponentModel;

namespace C1.Win.Interop
{
    // System.Windows.Matrix alternative
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class MatrixUtil
    {
        public static Matrix Rotate(double angleDeg, double centerX, double centerY)
        {
            double angle = angleDeg * Math.PI / 180.0;
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            Matrix matrix = new Matrix();
            matrix.M11 = cos;
            matrix.M21 = -sin;
            // The offsets keep the center fixed. For 90 degrees about (1, 0), cos 0 and sin 1 give
            // OffsetX 1 and OffsetY -1, so (1, 0) transforms back to (1, 0).
            matrix.OffsetX = centerX - cos * centerX + sin * centerY;
            matrix.M12 = sin;
            matrix.M22 = cos;
            matrix.OffsetY = centerY - sin * centerX - cos * centerY;
            return matrix;
        }

        public static Matrix Rotate(double angleDeg)
        {
            return Rotate(angleDeg, 0, 0);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct Matrix
    {
        public double M11;
        public double M12;
        public double M21;
        public double M22;
        public double OffsetX;
        public double OffsetY;

        /// <summary>
        /// This field is needed because new Matrix() has all six fields zero, which collapses every
        /// point onto the origin rather than leaving it unchanged.
        /// </summary>
        public static readonly Matrix Identity = new Matrix(1, 0, 0, 1, 0, 0);

        public Matrix(double M11, double M12, double M21, double M22, double offsetX, double offsetY)
        {
            this.M11 = M11;
            this.M12 = M12;
            this.M21 = M21;
            this.M22 = M22;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
        }

        public override string ToString()
        {
            return string.Format("{0}; {1}; {2}; {3}; {4}; {5}", M11, M12, M21, M22, OffsetX, OffsetY);
        }

        public bool IsIdentity
        {
            // Uses the struct's field-wise Equals, so the test is exact; a rotation by 360 degrees
            // leaves tiny sine errors and is not reported as identity.
            get { return Equals(Identity); }
        }

        public Point Transform(Point point)
        {
            return Transform(point.X, point.Y);
        }

        public Point Transform(double x, double y)
        {
            return new Point(x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY);
        }

        /// <summary>
        /// Computes this times right, so transforming a point by the result equals transforming it
        /// by this and then by right. The right matrix is taken by ref and is not modified.
        /// </summary>
        public void Multiply(ref Matrix right, out Matrix result)
        {
            result = new Matrix();
            result.M11 = this.M11 * right.M11 + this.M12 * right.M21;
            result.M12 = this.M11 * right.M12 + this.M12 * right.M22;
            result.M21 = this.M21 * right.M11 + this.M22 * right.M21;
            result.M22 = this.M21 * right.M12 + this.M22 * right.M22;
            result.OffsetX = this.OffsetX * right.M11 + this.OffsetY * right.M21 + right.OffsetX;
            result.OffsetY = this.OffsetX * right.M12 + this.OffsetY * right.M22 + right.OffsetY;
        }

        public Matrix Multiply(Matrix right)
        {
            Matrix result;
            this.Multiply(ref right, out result);
            return result;
        }
    }
}
