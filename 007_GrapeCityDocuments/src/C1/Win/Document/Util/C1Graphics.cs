using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using SkiaSharp;
using DashStyle = GrapeCity.Documents.Drawing.DashStyle;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// The drawing surface the PDF renderer draws on, over a SkiaSharp canvas. Coordinates are in
	/// device pixels under the current transform; Resolution is the device's pixels an inch.
	/// </summary>
	internal partial class C1Graphics : IDisposable
	{
		private readonly SKCanvas _canvas;
		private readonly Stack<int> _clips = new Stack<int>();
		private C1TextLayout _textLayout;

		public C1Graphics(SKCanvas canvas, float resolution)
		{
			_canvas = canvas;
			Resolution = resolution;
		}

		public float Resolution { get; }

		/// <summary>
		/// Always false: the canvas is a bitmap.
		/// </summary>
		public bool IsVectorGraphics => false;

		#region transform

		public Matrix3x2 GetTransform()
		{
			var m = _canvas.TotalMatrix;
			return new Matrix3x2(m.ScaleX, m.SkewY, m.SkewX, m.ScaleY, m.TransX, m.TransY);
		}

		public void SetTransform(Matrix3x2 m)
		{
			_canvas.SetMatrix(ToSK(m));
		}

		public Matrix3x2 Transform
		{
			get { return GetTransform(); }
			set { SetTransform(value); }
		}

		internal static SKMatrix ToSK(Matrix3x2 m)
		{
			return new SKMatrix(m.M11, m.M21, m.M31, m.M12, m.M22, m.M32, 0, 0, 1);
		}

		#endregion

		#region paths

		/// <summary>
		/// A new path to build with figures and draw on this surface.
		/// </summary>
		public PathEx CreatePath()
		{
			return new PathEx(new SkiaPath());
		}

		private static SKPath GetPath(PathEx path)
		{
			// Figures still open are written out first.
			if (path.PathSink != null)
				path.Close();
			return ((SkiaPath)path.Path).Path;
		}

		public void FillPath(PathEx path, Color color)
		{
			using (var paint = FillPaint(color))
				_canvas.DrawPath(GetPath(path), paint);
		}

		public void DrawPath(PathEx path, Pen pen)
		{
			using (var paint = StrokePaint(pen.Color, pen.Width, PenDashes(pen), pen.LineCap, pen.LineJoin, pen.MiterLimit))
				_canvas.DrawPath(GetPath(path), paint);
		}

		public void DrawPath(PathEx path, Color color, float width, float[] dashes = null)
		{
			using (var paint = StrokePaint(color, width, dashes))
				_canvas.DrawPath(GetPath(path), paint);
		}

		public void DrawPath(PathEx path, Color color, float width, DashStyle dashStyle)
		{
			DrawPath(path, color, width, StyleDashes(dashStyle));
		}

		#endregion

		#region shapes

		public void DrawLine(float x1, float y1, float x2, float y2, Color color, float width, float[] dashes = null)
		{
			using (var paint = StrokePaint(color, width, dashes))
				_canvas.DrawLine(x1, y1, x2, y2, paint);
		}

		public void DrawLine(float x1, float y1, float x2, float y2, Color color, float width, DashStyle dashStyle)
		{
			DrawLine(x1, y1, x2, y2, color, width, StyleDashes(dashStyle));
		}

		public void DrawLine(PointF p1, PointF p2, Color color, float width, float[] dashes = null)
		{
			DrawLine(p1.X, p1.Y, p2.X, p2.Y, color, width, dashes);
		}

		public void DrawLine(PointF p1, PointF p2, Pen pen)
		{
			using (var paint = StrokePaint(pen.Color, pen.Width, PenDashes(pen), pen.LineCap, pen.LineJoin, pen.MiterLimit))
				_canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
		}

		public void DrawRectangle(RectangleF r, Color color, float width, float[] dashes = null)
		{
			using (var paint = StrokePaint(color, width, dashes))
				_canvas.DrawRect(ToSK(r), paint);
		}

		public void DrawRectangle(C1.Win.Interop.Rect r, Color color, double width, float[] dashes = null)
		{
			DrawRectangle((RectangleF)r, color, (float)width, dashes);
		}

		public void DrawRectangle(RectangleF r, Pen pen)
		{
			using (var paint = StrokePaint(pen.Color, pen.Width, PenDashes(pen), pen.LineCap, pen.LineJoin, pen.MiterLimit))
				_canvas.DrawRect(ToSK(r), paint);
		}

		public void FillRectangle(RectangleF r, Color color)
		{
			using (var paint = FillPaint(color))
				_canvas.DrawRect(ToSK(r), paint);
		}

		/// <summary>
		/// Fills with a linear gradient whose points are given relative to the rectangle (0 to 1).
		/// </summary>
		public void FillRectangle(RectangleF r, C1LinearBrush brush)
		{
			var stops = brush.GradientStops;
			var colors = new SKColor[stops.Count];
			var offsets = new float[stops.Count];
			for (int i = 0; i < stops.Count; i++)
			{
				colors[i] = ToSK(stops[i].Color);
				offsets[i] = stops[i].Offset;
			}
			var start = new SKPoint(r.X + (float)brush.StartPoint.X * r.Width, r.Y + (float)brush.StartPoint.Y * r.Height);
			var end = new SKPoint(r.X + (float)brush.EndPoint.X * r.Width, r.Y + (float)brush.EndPoint.Y * r.Height);
			using (var shader = SKShader.CreateLinearGradient(start, end, colors, offsets, SKShaderTileMode.Clamp))
			using (var paint = new SKPaint { Shader = shader, IsAntialias = true })
				_canvas.DrawRect(ToSK(r), paint);
		}

		public void DrawEllipse(RectangleF r, Color color, float width, float[] dashes = null)
		{
			using (var paint = StrokePaint(color, width, dashes))
				_canvas.DrawOval(ToSK(r), paint);
		}

		public void DrawEllipse(RectangleF r, Pen pen)
		{
			using (var paint = StrokePaint(pen.Color, pen.Width, PenDashes(pen), pen.LineCap, pen.LineJoin, pen.MiterLimit))
				_canvas.DrawOval(ToSK(r), paint);
		}

		public void FillEllipse(RectangleF r, Color color)
		{
			using (var paint = FillPaint(color))
				_canvas.DrawOval(ToSK(r), paint);
		}

		public void FillPolygon(Quadrilateral q, Color color)
		{
			using (var path = QuadPath(q))
			using (var paint = FillPaint(color))
				_canvas.DrawPath(path, paint);
		}

		public void DrawPolygon(Quadrilateral q, Color color, float width, DashStyle dashStyle)
		{
			using (var path = QuadPath(q))
			using (var paint = StrokePaint(color, width, StyleDashes(dashStyle)))
				_canvas.DrawPath(path, paint);
		}

		private static SKPath QuadPath(Quadrilateral q)
		{
			var path = new SKPath();
			path.AddPoly(new[] { ToSK(q.A), ToSK(q.B), ToSK(q.C), ToSK(q.D) }, true);
			return path;
		}

		#endregion

		#region clip

		public IClipRegion CreateClipRegion(PathEx path)
		{
			return new ClipRegion(new SKPath(GetPath(path)), GetTransform());
		}

		public IClipRegion CreateClipRegion(RectangleF rect)
		{
			var p = new SKPath();
			p.AddRect(ToSK(rect));
			return new ClipRegion(p, GetTransform());
		}

		/// <summary>
		/// Clips to the region until the matching PopClip.
		/// </summary>
		public void PushClip(IClipRegion region)
		{
			var r = (ClipRegion)region;
			_clips.Push(_canvas.Save());
			var m = _canvas.TotalMatrix;
			_canvas.SetMatrix(ToSK(r.Transform));
			_canvas.ClipPath(r.Path, SKClipOperation.Intersect, true);
			_canvas.SetMatrix(m);
		}

		public IClipRegion PushClip(RectangleF rect)
		{
			var r = CreateClipRegion(rect);
			PushClip(r);
			((ClipRegion)r).Owner = this;
			return r;
		}

		public IClipRegion PushClip(PathEx path)
		{
			var r = CreateClipRegion(path);
			PushClip(r);
			((ClipRegion)r).Owner = this;
			return r;
		}

		public void PopClip(IClipRegion region)
		{
			if (_clips.Count == 0)
				return;
			var m = _canvas.TotalMatrix;
			_canvas.RestoreToCount(_clips.Pop());
			_canvas.SetMatrix(m);
		}

		/// <summary>
		/// A clip path kept with the transform it was made under. One pushed by PushClip(rect or
		/// path) is popped when disposed.
		/// </summary>
		private class ClipRegion : IClipRegion
		{
			public ClipRegion(SKPath path, Matrix3x2 transform)
			{
				Path = path;
				Transform = transform;
			}

			public SKPath Path { get; private set; }

			public Matrix3x2 Transform { get; }

			public C1Graphics Owner;

			public void Dispose()
			{
				var owner = Owner;
				Owner = null;
				owner?.PopClip(this);
				Path?.Dispose();
				Path = null;
			}
		}

		#endregion

		#region text

		/// <summary>
		/// A layout kept for reuse by the drawing helpers.
		/// </summary>
		public C1TextLayout TextLayout => _textLayout ?? (_textLayout = new C1TextLayout());

		public C1TextLayout CreateTextLayout()
		{
			return new C1TextLayout();
		}

		public void DrawTextLayout(C1TextLayout layout, PointF location)
		{
			layout.Draw(_canvas, location);
		}

		/// <summary>
		/// No cache: each run of glyphs is drawn from one path.
		/// </summary>
		public IGlyphPathCache GetGlyphPathCache()
		{
			return null;
		}

		#endregion

		#region images

		public SizeF GetImageSize(GcBitmap image)
		{
			return new SizeF(image.PixelWidth, image.PixelHeight);
		}

		/// <summary>
		/// Draws the image into dest with the opacity, cut to clip when one is given; the
		/// alignment's stretch flags say whether it fills dest.
		/// </summary>
		public void DrawImage(GcBitmap image, RectangleF dest, RectangleF? clip, ImageAlign align, float opacity)
		{
			using (var bmp = ToSKBitmap(image))
			using (var paint = new SKPaint { Color = SKColors.White.WithAlpha((byte)Math.Round(255 * Math.Max(0, Math.Min(1, opacity)))), IsAntialias = true })
			{
				var src = new SKRect(0, 0, bmp.Width, bmp.Height);
				var dst = ToSK(dest);
				if (align != null && !(align.StretchHorz && align.StretchVert))
				{
					float scale = Math.Min(dst.Width / src.Width, dst.Height / src.Height);
					dst = SKRect.Create(dst.Left, dst.Top, src.Width * scale, src.Height * scale);
				}
				int count = _canvas.Save();
				if (clip.HasValue)
					_canvas.ClipRect(ToSK(clip.Value));
				using (var img = SKImage.FromBitmap(bmp))
					_canvas.DrawImage(img, src, dst, new SKSamplingOptions(SKFilterMode.Linear), paint);
				_canvas.RestoreToCount(count);
			}
		}

		internal static SKBitmap ToSKBitmap(GcBitmap image)
		{
			var info = new SKImageInfo(image.PixelWidth, image.PixelHeight, SKColorType.Bgra8888,
				image.Opaque ? SKAlphaType.Opaque : image.Premultiplied ? SKAlphaType.Premul : SKAlphaType.Unpremul);
			var bmp = new SKBitmap(info);
			int count = image.PixelWidth * image.PixelHeight;
			unsafe
			{
				Buffer.MemoryCopy((void*)image.RawData, (void*)bmp.GetPixels(), (long)count * 4, (long)count * 4);
			}
			return bmp;
		}

		#endregion

		#region paints

		internal static SKColor ToSK(Color c) => new SKColor(c.R, c.G, c.B, c.A);

		private static SKRect ToSK(RectangleF r) => new SKRect(r.Left, r.Top, r.Right, r.Bottom);

		private static SKPoint ToSK(PointF p) => new SKPoint(p.X, p.Y);

		private static SKPaint FillPaint(Color color)
		{
			return new SKPaint { Color = ToSK(color), Style = SKPaintStyle.Fill, IsAntialias = true };
		}

		/// <summary>
		/// dashes are given in line widths, as the PDF helpers make them.
		/// </summary>
		private static SKPaint StrokePaint(Color color, float width, float[] dashes,
			PenLineCap cap = PenLineCap.Flat, PenLineJoin join = PenLineJoin.Miter, float miterLimit = 10)
		{
			var paint = new SKPaint
			{
				Color = ToSK(color),
				Style = SKPaintStyle.Stroke,
				StrokeWidth = width,
				IsAntialias = true,
				StrokeCap = cap == PenLineCap.Round ? SKStrokeCap.Round : cap == PenLineCap.Square ? SKStrokeCap.Square : SKStrokeCap.Butt,
				StrokeJoin = join == PenLineJoin.Round ? SKStrokeJoin.Round : join == PenLineJoin.Bevel ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter,
				StrokeMiter = miterLimit,
			};
			if (dashes != null && dashes.Length >= 2)
			{
				var intervals = new float[dashes.Length % 2 == 0 ? dashes.Length : dashes.Length * 2];
				for (int i = 0; i < intervals.Length; i++)
					intervals[i] = Math.Max(dashes[i % dashes.Length] * Math.Max(width, 1), 0.01f);
				paint.PathEffect = SKPathEffect.CreateDash(intervals, 0);
			}
			return paint;
		}

		private static float[] PenDashes(Pen pen)
		{
			return pen.DashStyle == DashStyle.Custom ? pen.DashPattern : StyleDashes(pen.DashStyle);
		}

		private static float[] StyleDashes(DashStyle style)
		{
			switch (style)
			{
				case DashStyle.Dash: return new float[] { 3, 1 };
				case DashStyle.Dot: return new float[] { 1, 1 };
				case DashStyle.DashDot: return new float[] { 3, 1, 1, 1 };
				case DashStyle.DashDotDot: return new float[] { 3, 1, 1, 1, 1, 1 };
				default: return null;
			}
		}

		#endregion

		public void Dispose()
		{
			_textLayout = null;
		}
	}
}
