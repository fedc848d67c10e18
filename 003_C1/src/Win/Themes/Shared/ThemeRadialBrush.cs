using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// Base of the theme brushes that blend colors from a center point outwards.
	/// </summary>
	public abstract class ThemeRadialBrush : ThemeBrushBase
	{
		/// <summary>Gets or sets the center, in percent of the width and height (50,50 is the middle).</summary>
		public Point Center { get; set; } = new Point(50, 50);

		/// <summary>Creates the gradient brush over the ellipse of a rectangle.</summary>
		public override Brush GetBrush(Rectangle rect)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				rect = new Rectangle(rect.X, rect.Y, 1, 1);
			var path = new GraphicsPath();
			path.AddEllipse(rect);
			var brush = new PathGradientBrush(path);
			brush.CenterPoint = new PointF(rect.X + rect.Width * Center.X / 100f, rect.Y + rect.Height * Center.Y / 100f);
			SetColors(brush);
			return brush;
		}

		/// <summary>Sets the colors of a new gradient brush.</summary>
		protected abstract void SetColors(PathGradientBrush brush);

		/// <inheritdoc/>
		private protected override void Encode(ValuesStore store)
		{
			store.Add(Utils.Utils.PointToString(Center));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			Point center;
			if (!store.Next() || !Utils.Utils.TryPointFromString(store.Value, out center))
				return false;
			Center = center;
			return true;
		}
	}
}
