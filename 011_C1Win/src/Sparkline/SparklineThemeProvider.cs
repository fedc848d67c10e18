/*
 * Creates the baseline sparkline theme. CreateEmptyTheme builds a SparklineTheme bound to this
 * provider, gives each of its ten properties a concrete color or number, and stores the result as
 * EmptyTheme.
 */
using System.Drawing;

using C1.Win.Themes;
using C1.Win.Themes.Shared;

using SmartAssembly.Attributes;

namespace C1.Win.Sparkline
{
	internal class SparklineThemeProvider : BaseThemeProvider
	{
		protected override void CreateEmptyTheme()
		{
			SparklineTheme theme = new SparklineTheme(this);
			theme.AxisColor = Color.Black;
			theme.FirstMarkerColor = Color.Brown;
			theme.HighMarkerColor = Color.Red;
			theme.LastMarkerColor = Color.Green;
			theme.LineWeight = 1.0;
			theme.LowMarkerColor = Color.Blue;
			theme.MarkersColor = Color.Brown;
			theme.NegativeColor = Color.Red;
			theme.SeriesColor = Color.FromArgb(255, 36, 64, 98);
			theme.BarDistance = 4;
			EmptyTheme = theme;
		}
	}
}
