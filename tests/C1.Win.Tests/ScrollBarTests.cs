using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace C1.Win.Tests
{
	public class ScrollBarTests
	{
		private class TestScrollBar : C1.Win.C1ScrollBar.C1ScrollBar
		{
			public TestScrollBar() : base(true)
			{
			}

			public void Press(int y)
			{
				var e = new MouseEventArgs(MouseButtons.Left, 1, Width / 2, y, 0);
				OnMouseDown(e);
				OnMouseUp(e);
			}
		}

		[Fact]
		public void ArrowAndTrackClicksScrollBySmallAndLargeChangeUpToTheLastPage()
		{
			using (var form = new Form())
			using (var bar = new TestScrollBar { Size = new Size(17, 200), Maximum = 100, SmallChange = 1, LargeChange = 10 })
			{
				form.Controls.Add(bar);
				form.Show();
				bar.Refresh();
				ScrollEventType last = ScrollEventType.EndScroll;
				bar.Scroll += (s, e) => { if (e.Type != ScrollEventType.EndScroll) last = e.Type; };
				bar.Press(195);
				Assert.Equal(1, bar.Value);
				Assert.Equal(ScrollEventType.SmallIncrement, last);
				bar.Press(180);
				Assert.Equal(11, bar.Value);
				Assert.Equal(ScrollEventType.LargeIncrement, last);
				for (int i = 0; i < 20; i++)
					bar.Press(180);
				Assert.Equal(91, bar.Value);
				Assert.Throws<ArgumentOutOfRangeException>(() => bar.Value = 101);
			}
		}
	}
}
