using C1.WPF.DataPager;
using Xunit;

// The pager's page arithmetic as C1DataPager.UpdateButtons and its buttons use it (WPF itself does not run here).
public class PageWindowTests
{
    [Theory]
    // middle: 1, ellipsis, 9-13, ellipsis, 50
    [InlineData(50, 10, 8, 12, true, true)]
    // near the end the window is pulled back to fill nine slots: 1, ellipsis, 44-50
    [InlineData(50, 48, 43, 49, true, false)]
    // at the start: 1-7, ellipsis, 50
    [InlineData(50, 0, 0, 6, false, true)]
    // few pages: all shown
    [InlineData(5, 2, 0, 4, false, false)]
    // no pages: no number buttons
    [InlineData(0, 0, 0, -1, false, false)]
    public void NineSlotWindow(int pages, int current, int beg, int end, bool gap1, bool gap2)
    {
        int b, e;
        bool g1, g2;
        PageWindow.Get(pages, current, 9, out b, out e, out g1, out g2);
        Assert.Equal(new object[] { beg, end, gap1, gap2 }, new object[] { b, e, g1, g2 });
        // the slots used never exceed nine: numbers plus first/last page and ellipsis per gap
        Assert.InRange(e - b + 1 + (g1 ? 2 : 0) + (g2 ? 2 : 0), 0, 9);
    }

    [Fact]
    public void PreviousAndNextStayWithinThePages()
    {
        Assert.Equal(0, PageWindow.Previous(0));
        Assert.Equal(4, PageWindow.Previous(5));
        Assert.Equal(49, PageWindow.Next(50, 49));
        Assert.Equal(6, PageWindow.Next(50, 5));
        Assert.Equal(0, PageWindow.Next(0, 0));
    }
}
