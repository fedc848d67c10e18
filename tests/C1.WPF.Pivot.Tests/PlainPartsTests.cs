using System;
using C1.WPF.Pivot;
using Xunit;

// The plain parts of the pivot UI as C1FormatEditor and PivotPrintManager use them (WPF itself does not run here).
public class PlainPartsTests
{
    [Theory]
    [InlineData("n2", 0, true, 2)]
    [InlineData("f0", 0, false, 0)]
    [InlineData("c", 1, null, 0)]
    [InlineData("p1", 2, null, 1)]
    [InlineData("e3", 3, null, 3)]
    // upper case and custom patterns are edited as custom text
    [InlineData("N2", 4, null, 2)]
    [InlineData("#,##0.0", 4, null, 0)]
    [InlineData(null, 4, null, 0)]
    public void FormatStringMapsToTheEditorsChoicesAndBack(string format, int index, bool? thousands, int digits)
    {
        bool? t;
        int d;
        Assert.Equal(index, NumericFormat.Parse(format, out t, out d));
        Assert.Equal(thousands, t);
        Assert.Equal(digits, d);
        if (index < 4)
            Assert.Equal(format.Length == 1 ? format + "0" : format, NumericFormat.Build(index, t ?? false, d));
        else
            Assert.Null(NumericFormat.Build(index, false, d));
    }

    [Fact]
    public void HeaderFooterTokensAreReplaced()
    {
        Assert.Equal("Page 2 of 5", HeaderFooterText.Replace("Page &[Page] of &[PageCount]", 1, 5, null));
        Assert.Equal("Sales by Region " + DateTime.Today.ToShortDateString(), HeaderFooterText.Replace("&[ViewTitle] &[Date]", 0, 1, "Sales by Region"));
        // without a panel the title token stays; unknown tokens and case differences stay as typed
        Assert.Equal("&[ViewTitle] &[page] &[Pages]", HeaderFooterText.Replace("&[ViewTitle] &[page] &[Pages]", 0, 1, null));
        Assert.Null(HeaderFooterText.Replace(null, 0, 1, "x"));
    }
}
