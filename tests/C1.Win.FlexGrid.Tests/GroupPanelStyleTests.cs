using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using Xunit;

namespace C1.Win.FlexGrid.Tests
{
	public class GroupPanelStyleTests
	{
		[Fact]
		public void GroupPanelStyleResetsAppliesAThemeAndMerges()
		{
			var provider = new GroupPanelThemeProvider();
			GroupPanelCommonStyle style = ((GroupPanelStyles)provider.CurrentTheme).Common;
			Assert.True(style.IsDefault);
			style.Padding = new Thickness(9);
			style.Hot.BackColor = Color.Pink;
			Assert.True(style.ShouldSerializePadding() && style.ShouldSerializeHot());
			style.ResetPadding();
			style.ResetHot();
			Assert.True(style.IsDefault);

			var theme = new GridTheme();
			theme[@"C1FlexGrid\GroupPanel\Common\BackColor"] = Color.Red;
			theme[@"C1FlexGrid\GroupPanel\Common\Padding"] = new Padding(1);
			theme[@"C1FlexGrid\GroupPanel\Common\Hot\BackColor"] = Color.Green;
			var proxy = System.Activator.CreateInstance(typeof(C1.Win.Themes.BaseThemeProvider).Assembly.GetType("C1.Win.Themes.Shared.C1ThemeProxy"), theme);
			typeof(GroupPanelCommonStyle).GetMethod("ApplyTheme", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(style, new[] { proxy });
			Assert.Equal(Color.Red, style.BackColor);
			Assert.Equal(Color.Green, style.Hot.BackColor);
			Assert.Equal(new Thickness(1), style.Padding);
			// the states take the normal state's padding
			Assert.Equal(new Thickness(1), style.Hot.Style.Padding);
			Assert.Equal(Color.Blue, style.DragMarkerColor);

			GroupPanelCommonStyle other = ((GroupPanelStyles)new GroupPanelThemeProvider().CurrentTheme).Common;
			other.Merge(style.Style);
			Assert.Equal(Color.Red, other.BackColor);
			Assert.Equal(Color.Green, other.Hot.BackColor);
			Assert.Equal(new Thickness(1), other.Padding);
		}
	}
}
