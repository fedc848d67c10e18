using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// Base of the theme brushes that blend colors along a line at an angle.
	/// </summary>
	public abstract class ThemeLinearBrush : ThemeBrushBase
	{
		/// <summary>Gets or sets the angle of the gradient line, in degrees.</summary>
		public float Angle { get; set; }

		/// <summary>Gets or sets whether gamma correction is applied to the gradient.</summary>
		public bool GammaCorrection { get; set; }

		/// <summary>Creates the gradient brush for a rectangle; its colors are set by <see cref="SetColors"/>.</summary>
		public override Brush GetBrush(Rectangle rect)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				rect = new Rectangle(rect.X, rect.Y, 1, 1);
			var brush = new LinearGradientBrush(rect, Color.Black, Color.White, Angle);
			brush.GammaCorrection = GammaCorrection;
			SetColors(brush);
			return brush;
		}

		/// <summary>Sets the colors of a new gradient brush.</summary>
		protected abstract void SetColors(LinearGradientBrush brush);

		/// <inheritdoc/>
		private protected override void Encode(ValuesStore store)
		{
			store.Add(Angle.ToString(System.Globalization.CultureInfo.InvariantCulture));
			store.Add(Utils.Utils.BoolToString(GammaCorrection));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			float angle;
			bool gamma;
			if (!NextFloat(store, out angle) || !NextBool(store, out gamma))
				return false;
			Angle = angle;
			GammaCorrection = gamma;
			return true;
		}
	}
}
