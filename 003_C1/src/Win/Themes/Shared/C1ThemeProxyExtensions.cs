using System.Drawing;
using C1.Framework;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// The members of <see cref="C1ThemeProxy"/> that its callers use and the class lacks.
	/// </summary>
	internal static class C1ThemeProxyExtensions
	{
		/// <summary>
		/// Gets the background brush of a path; null when the theme holds none.
		/// </summary>
		public static ThemeBrushBase GetBrush(this C1ThemeProxy tp, string path)
		{
			return tp.GetBrush(path, null);
		}

		/// <summary>
		/// Sets a background brush provider to the brush the theme holds under a path; the provider is
		/// left as it is when the theme holds none.
		/// </summary>
		public static void ApplyBrush(this C1ThemeProxy tp, BackgroundBrushProvider provider, string path)
		{
			ThemeBrushBase brush = tp.GetBrush(path, null);
			if (provider == null || brush == null)
				return;
			provider.Brush = null;
			provider.GradientColor = Color.Transparent;
			provider.GradientMode = GradientMode.None;
			provider.InterpolationColors = null;
			provider.Blend = null;
			provider.Center = new Point(50, 50);
			provider.GammaCorrection = true;
			var linear = brush as ThemeLinearBrush;
			var radial = brush as ThemeRadialBrush;
			if (linear != null)
			{
				provider.GradientMode = Utils.Utils.AngleToGradientMode(linear.Angle);
				provider.GammaCorrection = linear.GammaCorrection;
			}
			else if (radial != null)
			{
				provider.GradientMode = GradientMode.Radial;
				provider.Center = radial.Center;
			}
			if (brush is ThemeSolidBrush solid)
				provider.BackColor = solid.Color;
			else if (brush is ThemeTwoColorLinearBrush l2)
			{
				provider.BackColor = l2.StartColor;
				provider.GradientColor = l2.EndColor;
				provider.Blend = l2.Blend;
			}
			else if (brush is ThemeTwoColorRadialBrush r2)
			{
				provider.BackColor = r2.CenterColor;
				provider.GradientColor = r2.SurroundColor;
				provider.Blend = r2.Blend;
			}
			else if (brush is ThemeMultiColorLinearBrush lm)
				provider.InterpolationColors = lm.InterpolationColors;
			else if (brush is ThemeMultiColorRadialBrush rm)
				provider.InterpolationColors = rm.InterpolationColors;
		}
	}
}
