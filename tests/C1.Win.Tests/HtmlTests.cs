using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework.Html;
using C1.Win.SuperTooltip;
using Xunit;
using HtmlElement = C1.Framework.Html.HtmlElement;

namespace C1.Win.Tests
{
	public class HtmlTests
	{
		private class TestLabel : C1SuperLabel
		{
			public void Press(Point pt)
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
			}
		}

		[Fact]
		public void RendererWrapsTextAtTheWidthAndGivesAPictureOfTheLaidOutSize()
		{
			var font = new Font(FontFamily.GenericSansSerif, 9);
			var renderer = new HtmlRenderer();
			renderer.Layout("<p>word</p>", font, Brushes.Black, 72);
			float oneLine = renderer.Height;
			renderer.Layout("<p>word word word word word word word word</p>", font, Brushes.Black, 72);
			Assert.True(renderer.Height >= 3 * oneLine);
			Assert.True(renderer.Width <= 96);
			int bottom;
			using (var image = renderer.GetImage(new RectangleF(0, 0, renderer.Width, renderer.Height), 0, out bottom))
			{
				Assert.Equal((int)renderer.Height, bottom);
				Assert.Equal(bottom, image.Height);
			}
		}

		[Fact]
		public void BlocksListsAndTablesNestAsTheirTagsSay()
		{
			var e = new HtmlElement("<div>a<ul><li>one<li>two</ul><table><tr><td>x</td><td>y</td></tr></table></div><p>b", false);
			var div = (HtmlDiv)e.Children[0];
			Assert.Equal("div", div.Tag);
			var list = Assert.IsType<HtmlList>(div.Children[1]);
			Assert.Equal(2, list.Children.Count);
			Assert.IsType<HtmlTable>(div.Children[2]);
			Assert.Equal("p", ((HtmlDiv)e.Children[1]).Tag);
		}

		[Fact]
		public void ListItemsOutsideAListGoIntoOneList()
		{
			var e = new HtmlElement("<div><li>one</li><li>two</li></div>", false);
			var list = Assert.IsType<HtmlList>(Assert.Single(((HtmlDiv)e.Children[0]).Children));
			Assert.Equal(2, list.Children.Count);
		}

		[Fact]
		public void ClickOnALinkRaisesLinkClickedWithItsAddress()
		{
			string href = null;
			using (var form = new Form())
			using (var label = new TestLabel { Size = new Size(200, 40), Text = "<a href='http://example.com/x'>link</a> text" })
			{
				form.Controls.Add(label);
				form.Show();
				label.Refresh();
				label.LinkClicked += (s, e) => href = e.HRef;
				label.Press(new Point(label.Padding.Left + 3, label.Padding.Top + 3));
			}
			Assert.Equal("http://example.com/x", href);
		}

		[Fact]
		public void TooltipShowsItsHtmlOverTheControlAndHides()
		{
			using (var form = new Form())
			using (var tooltip = new SuperTooltip.C1SuperTooltip())
			{
				var button = new Button();
				form.Controls.Add(button);
				form.Show();
				string shown = null;
				tooltip.Popup += (s, e) => shown = e.Text;
				tooltip.Show("<b>tip</b>", button);
				var window = (Control)typeof(C1SuperTooltipBase).GetField("_tipWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tooltip);
				Assert.Equal("<b>tip</b>", shown);
				Assert.True(window.Visible);
				tooltip.Hide();
				Assert.False(window.Visible);
			}
		}

		[Fact]
		public void AnApostropheInADoubleQuotedValueDoesNotHideTheEndOfTheTag()
		{
			var e = new HtmlElement("<p title=\"it's\">a</p><p>b</p>", false);
			Assert.Equal(2, e.Children.Count);
			Assert.Equal("ab", TextOf(e));
		}

		private static string TextOf(C1.Framework.Element e)
		{
			var text = e is C1.Framework.TextElement ? ((C1.Framework.TextElement)e).Text : string.Empty;
			if (e.HasChildren)
				foreach (C1.Framework.Element child in e.Children)
					if (child != null)
						text += TextOf(child);
			return text.Trim();
		}

		[Fact]
		public void CollapsedTableWithRowsOfUnequalLengthParses()
		{
			var e = new HtmlElement("<style>table { border-collapse: collapse }</style><table border='1'><tr><td>a</td></tr><tr><td>b</td><td>c</td></tr></table>", false);
			Assert.IsType<HtmlTable>(e.Children[0]);
		}

		[Fact]
		public void AFontSizeThatIsNoUnitKeepsTheFont()
		{
			var e = new HtmlElement("<p style='font-size:1rem'>a</p>", false);
			Assert.Equal("p", ((HtmlDiv)e.Children[0]).Tag);
		}
	}
}
