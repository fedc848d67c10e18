// Stand-in for C1.Util.DX.Direct2D.DeviceContext (a Direct2D render target): draws through GDI+ on a Graphics.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Util.DX.Direct2D
{
	/// <summary>
	/// Draws rectangles and lines with a transform, through the GDI+ graphics it wraps.
	/// </summary>
	public class DeviceContext : IDisposable
	{
		private readonly Graphics _g;

		public DeviceContext(Graphics g)
		{
			_g = g;
		}

		public Graphics Graphics
		{
			get { return _g; }
		}

		public void SetTransform(ref Matrix3x2 m)
		{
			using (var matrix = new Matrix(m.M11, m.M12, m.M21, m.M22, m.M31, m.M32))
				_g.Transform = matrix;
		}

		public void FillRectangle(RectF rect, Brush brush)
		{
			using (var b = new SolidBrush(brush.Color))
				_g.FillRectangle(b, rect.ToRectangleF());
		}

		public void DrawRectangle(RectF rect, Brush brush, float strokeWidth)
		{
			using (var pen = new Pen(brush.Color, strokeWidth))
				_g.DrawRectangle(pen, rect.Left, rect.Top, rect.Width, rect.Height);
		}

		public void DrawLine(Point2F p0, Point2F p1, Brush brush)
		{
			DrawLine(p0, p1, brush, 1f);
		}

		public void DrawLine(Point2F p0, Point2F p1, Brush brush, float strokeWidth)
		{
			using (var pen = new Pen(brush.Color, strokeWidth))
				_g.DrawLine(pen, p0.X, p0.Y, p1.X, p1.Y);
		}

		public void Dispose()
		{
			_g.ResetTransform();
		}
	}

	/// <summary>
	/// A brush: the colour it paints with.
	/// </summary>
	public abstract class Brush : IDisposable
	{
		public Color Color { get; protected set; }

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A brush of one colour.
	/// </summary>
	public class SolidColorBrush : Brush
	{
		public SolidColorBrush(Color color)
		{
			Color = color;
		}

		public void SetColor(Color color)
		{
			Color = color;
		}
	}
}
