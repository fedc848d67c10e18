using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
	/// <summary>
	/// Transforms of the brushes that have a geometry (gradients and textures).
	/// </summary>
	internal static class BrushExtensions
	{
		/// <summary>
		/// Gets whether the brush has a transform (gradient and texture brushes).
		/// </summary>
		public static bool IsTransformable(this Brush brush)
		{
			return brush is LinearGradientBrush || brush is PathGradientBrush || brush is TextureBrush;
		}

		/// <summary>
		/// Rotates the brush by an angle and mirrors it, around the center of a rectangle.
		/// </summary>
		public static void TransformBrush(this Brush brush, Rectangle rc, float angle, bool flipX, bool flipY)
		{
			using (var m = new Matrix())
			{
				float cx = rc.X + rc.Width / 2f, cy = rc.Y + rc.Height / 2f;
				m.Translate(-cx, -cy, MatrixOrder.Append);
				m.Scale(flipX ? -1 : 1, flipY ? -1 : 1, MatrixOrder.Append);
				m.Rotate(angle, MatrixOrder.Append);
				m.Translate(cx, cy, MatrixOrder.Append);
				if (brush is LinearGradientBrush lb)
					lb.MultiplyTransform(m, MatrixOrder.Append);
				else if (brush is PathGradientBrush pb)
					pb.MultiplyTransform(m, MatrixOrder.Append);
				else if (brush is TextureBrush tb)
					tb.MultiplyTransform(m, MatrixOrder.Append);
			}
		}
	}
}
