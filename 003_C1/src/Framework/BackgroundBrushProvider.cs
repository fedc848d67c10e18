using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
	/// <summary>
	/// Makes the background brush of a style: a plain brush, a color, or a linear or radial gradient
	/// from <see cref="BackColor"/> to <see cref="GradientColor"/> (or through <see cref="InterpolationColors"/>).
	/// </summary>
	public class BackgroundBrushProvider : IBrushProvider
	{
		/// <summary>Initializes a new provider that paints transparent.</summary>
		public BackgroundBrushProvider()
		{
			BackColor = Color.Transparent;
			GradientColor = Color.Transparent;
			Center = new Point(50, 50);
			GammaCorrection = true;
		}

		/// <summary>Gets or sets a brush used as it is; it takes the place of the colors.</summary>
		public Brush Brush { get; set; }

		/// <summary>Gets or sets the background color, the first color of a gradient.</summary>
		public Color BackColor { get; set; }

		/// <summary>Gets or sets the second color of a gradient.</summary>
		public Color GradientColor { get; set; }

		/// <summary>Gets or sets the kind of gradient; <see cref="GradientMode.None"/> paints <see cref="BackColor"/>.</summary>
		public GradientMode GradientMode { get; set; }

		/// <summary>Gets or sets the colors of a gradient through several colors; null for two colors.</summary>
		public ColorBlend InterpolationColors { get; set; }

		/// <summary>Gets or sets the blend of a two-color gradient; null for an even blend.</summary>
		public Blend Blend { get; set; }

		/// <summary>Gets or sets the center of a radial gradient, in percent of the width and height.</summary>
		public Point Center { get; set; }

		/// <summary>Gets or sets whether gamma correction is applied to a linear gradient.</summary>
		public bool GammaCorrection { get; set; }

		/// <summary>Creates a copy of the provider.</summary>
		public BackgroundBrushProvider Clone()
		{
			return (BackgroundBrushProvider)MemberwiseClone();
		}

		/// <summary>Takes the settings of another provider; other kinds of providers are ignored.</summary>
		public void Copy(IBrushProvider source)
		{
			var p = source as BackgroundBrushProvider;
			if (p == null)
				return;
			Brush = p.Brush;
			BackColor = p.BackColor;
			GradientColor = p.GradientColor;
			GradientMode = p.GradientMode;
			InterpolationColors = p.InterpolationColors;
			Blend = p.Blend;
			Center = p.Center;
			GammaCorrection = p.GammaCorrection;
		}

		/// <summary>Creates the brush that paints a rectangle.</summary>
		public Brush GetBrush(Rectangle r)
		{
			if (Brush != null)
				return (Brush)Brush.Clone();
			if (GradientMode == GradientMode.None || r.Width <= 0 || r.Height <= 0)
				return new SolidBrush(BackColor);
			if (GradientMode == GradientMode.Radial)
			{
				using (var path = new GraphicsPath())
				{
					path.AddEllipse(r);
					var pb = new PathGradientBrush(path);
					pb.CenterPoint = new PointF(r.X + r.Width * Center.X / 100f, r.Y + r.Height * Center.Y / 100f);
					if (InterpolationColors != null)
						pb.InterpolationColors = InterpolationColors;
					else
					{
						pb.CenterColor = BackColor;
						pb.SurroundColors = new[] { GradientColor };
						if (Blend != null)
							pb.Blend = Blend;
					}
					return pb;
				}
			}
			LinearGradientMode mode;
			switch (GradientMode)
			{
				case GradientMode.Vertical: mode = LinearGradientMode.Vertical; break;
				case GradientMode.DiagonalDown: mode = LinearGradientMode.ForwardDiagonal; break;
				case GradientMode.DiagonalUp: mode = LinearGradientMode.BackwardDiagonal; break;
				default: mode = LinearGradientMode.Horizontal; break;
			}
			var lb = new LinearGradientBrush(r, BackColor, GradientColor, mode);
			lb.GammaCorrection = GammaCorrection;
			if (InterpolationColors != null)
				lb.InterpolationColors = InterpolationColors;
			else if (Blend != null)
				lb.Blend = Blend;
			return lb;
		}

		/// <summary>Gets <see cref="BackColor"/>.</summary>
		public Color GetBrushColor()
		{
			return BackColor;
		}

		/// <summary>The brushes are made for each call and disposed after use.</summary>
		public bool DisposeBrushAfterUse
		{
			get { return true; }
		}
	}
}
