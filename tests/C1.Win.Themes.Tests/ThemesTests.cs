using System.Drawing;
using System.Linq;
using C1.Win.Themes.Serialization;
using Xunit;

namespace C1.Win.Themes.Tests
{
	public class ValueConverterTests
	{
		private static readonly ValueConverter[] Converters =
		{
			new VcFontSize(), new VcEnum<ContentAlignment>(), new VcBool(), new VcGradientCenter(), new VcString(),
			new VcFontName(), new VcImage(), new VcFont(), new VcThickness(), new VcThemeBlend(), new VcThemeColorBlend(),
		};

		private static ValueConverter Pick(ThemeItem ti)
		{
			return Converters.FirstOrDefault(c => c.CanReference(ti));
		}

		[Fact]
		public void EachItemGetsItsConverterAndRoundTripsItsValue()
		{
			var items = new ThemeItem[]
			{
				new FontSizeProp { Value = 9.75f }, new EnumProp<ContentAlignment> { Value = ContentAlignment.BottomRight },
				new BoolProp { Value = true }, new GradientCenterProp { Value = new Point(50, 25) },
				new StringProp { Value = "Tahoma" }, new FontProp { Value = new Font("DejaVu Sans", 10f, FontStyle.Bold) },
				new ThicknessProp { Value = new C1.Framework.Thickness(1, 2, 3, 4) },
			};
			foreach (var ti in items)
			{
				var vc = Pick(ti);
				Assert.True(vc != null, ti.GetType().Name);
				var text = vc.ValueToString(ti);
				var copy = (ThemeItem)System.Activator.CreateInstance(ti.GetType());
				Assert.True(vc.ValueFromString(copy, text, null), ti.GetType().Name);
				Assert.Equal(ti.Value, copy.Value);
			}
			Assert.IsType<VcFontName>(Pick(new FontNameProp()));
			Assert.IsType<VcImage>(Pick(new ImageProp()));
			Assert.IsType<VcThemeBlend>(Pick(new BlendProp()));
			Assert.IsType<VcThemeColorBlend>(Pick(new ColorBlendProp()));
			Assert.Null(Pick(new EnumProp<FontStyle>()));
			Assert.Null(Pick(null));
			Assert.Equal(typeof(ContentAlignment), new VcEnum<ContentAlignment>().GetEnumType());
			Assert.Null(new VcBool().GetEnumType());
		}

		private static T RoundTrip<T>(T ti) where T : ThemeItem, new()
		{
			var copy = new T();
			Assert.True(Pick(ti).ValueFromString(copy, Pick(ti).ValueToString(ti), null), typeof(T).Name);
			return copy;
		}

		[Fact]
		public void ImagesBlendsAndColorBlendsRoundTrip()
		{
			var bmp = new Bitmap(3, 2);
			bmp.SetPixel(1, 1, Color.FromArgb(255, 10, 20, 30));
			var image = (Bitmap)RoundTrip(new ImageProp { Value = bmp }).Value;
			Assert.Equal(bmp.Size, image.Size);
			Assert.Equal(bmp.GetPixel(1, 1).ToArgb(), image.GetPixel(1, 1).ToArgb());

			var blend = new System.Drawing.Drawing2D.Blend(3) { Positions = new[] { 0f, 0.25f, 1f }, Factors = new[] { 0f, 0.5f, 1f } };
			var blendBack = (System.Drawing.Drawing2D.Blend)RoundTrip(new BlendProp { Value = blend }).Value;
			Assert.Equal(blend.Positions, blendBack.Positions);
			Assert.Equal(blend.Factors, blendBack.Factors);

			var colors = new System.Drawing.Drawing2D.ColorBlend(2) { Positions = new[] { 0f, 1f }, Colors = new[] { Color.Red, Color.FromArgb(128, 1, 2, 3) } };
			var colorsBack = (System.Drawing.Drawing2D.ColorBlend)RoundTrip(new ColorBlendProp { Value = colors }).Value;
			Assert.Equal(colors.Positions, colorsBack.Positions);
			Assert.Equal(colors.Colors, colorsBack.Colors);
		}

		[Fact]
		public void AMalformedBlendIsLoggedAndLeavesTheValue()
		{
			var log = new SerializerLog();
			var ti = new BlendProp { Name = "Blend" };
			Assert.True(Pick(ti).ValueFromString(ti, "0,0;1,1", log));
			var blend = ti.Value;
			Assert.False(Pick(ti).ValueFromString(ti, "0,0;0.5,1", log));
			Assert.Same(blend, ti.Value);
			Assert.Same(ti, Assert.Single(log).Item);
		}

		[Fact]
		public void ValuesThatDoNotConvertAreLogged()
		{
			var log = new SerializerLog();
			var size = new FontSizeProp { Name = "FontSize", Value = 8f };
			Assert.False(new VcFontSize().ValueFromString(size, "large", log));
			Assert.False(new VcBool().ValueFromString(new BoolProp(), "maybe", log));
			Assert.Equal(8f, size.Value);
			Assert.Equal(2, log.Count);
			Assert.Same(size, log[0].Item);
			Assert.False(string.IsNullOrEmpty(log[0].Message));
		}
	}

	public class PropBagTests
	{
		[Fact]
		public void DropDownBagHoldsTheSubItemPropertiesThenItsOwn()
		{
			var bag = new C1FilterEditorDropDownStylePropBag();
			Assert.Equal(new[] { "BackColor", "ForeColor", "Font", "DropDownBackColor", "DropDownBorderColor" }, bag.Children.Select(c => c.Name));
			Assert.IsType<FontProp>(bag.Children[2]);
			Assert.All(bag.Children, c => Assert.Same(bag, c.Parent));
			Assert.Same(bag.Children, bag.Children);
			Assert.Empty(new ColorProp().Children);
		}
	}
}
