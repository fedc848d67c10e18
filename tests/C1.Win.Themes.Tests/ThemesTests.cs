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
