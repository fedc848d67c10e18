using System.Drawing;
using System.IO;
using C1.Framework;
using C1.Win.Themes.Shared;
using Xunit;

namespace C1.Win.Tests
{
	public class ThemeTests
	{
		[Fact]
		public void SavedThemesLoadBackWithTheirStylesAndStateStyles()
		{
			var style = new Style { Name = "Button", BackColor = Color.Navy, Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold), Padding = new Thickness(1, 2, 3, 4), HorizontalAlignment = Alignment.Center, Locked = true };
			style.Hot = new Style { BackColor = Color.Red };
			var theme = new Theme("Blue");
			theme.Add(style);
			string file = Path.GetTempFileName();
			try
			{
				Theme.SaveThemes(new[] { theme }, file);
				var loaded = Theme.LoadThemes(file);
				var s = loaded[0]["Button"];
				Assert.Equal("Blue", loaded[0].Name);
				Assert.Equal(Color.Navy.ToArgb(), s.BackColor.ToArgb());
				Assert.Equal(11, s.Font.Size);
				Assert.True(s.Font.Bold);
				Assert.Equal(new Thickness(1, 2, 3, 4), s.Padding);
				Assert.Equal(Alignment.Center, s.HorizontalAlignment);
				Assert.True(s.Locked);
				Assert.Equal(Color.Red.ToArgb(), s.Hot.BackColor.ToArgb());
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ThemeBrushStringsDecodeToTheBrushTheyDescribe()
		{
			var linear = new ThemeTwoColorLinearBrush { Angle = 90, GammaCorrection = true, StartColor = Color.White, EndColor = Color.Blue };
			ThemeBrushBase decoded;
			Assert.True(ThemeBrushBase.TryDecodeFromString(linear.EncodeToString(), out decoded));
			Assert.True(ThemeBrushBase.IsBrushesEqual(linear, decoded));
			Assert.Equal(Color.Blue.ToArgb(), ((ThemeTwoColorLinearBrush)decoded).EndColor.ToArgb());
			Assert.False(ThemeBrushBase.IsBrushesEqual(linear, new ThemeSolidBrush(Color.Blue)));
			Assert.False(ThemeBrushBase.TryDecodeFromString("Solid\rnot a color", out decoded));
			Assert.False(ThemeBrushBase.TryDecodeFromString("Unknown\r1", out decoded));
		}
	}
}
