using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Extended;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.Chart.Extended.Tests
{
    public class HeatmapTests
    {
        // 4 rows, 3 columns: value = 30 * row + 10 * column.
        private static double[,] Grid()
        {
            // Worked values: [0,0]=0, [1,2]=50, [2,1]=70, [3,1]=100, [3,2]=110. The last one is
            // past the gradient's Max.
            var grid = new double[4, 3];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    grid[i, j] = i * 30 + j * 10;
            return grid;
        }

        private static GradientColorScale Gradient()
        {
            // Blue maps to 0 and Red to 100, with the colour axis placed to the right of the plot.
            return new GradientColorScale { Min = 0, Max = 100, Colors = new List<Color> { Color.Blue, Color.Red }, Axis = new ColorAxis { Position = Position.Right } };
        }

        private static DiscreteColorScale Discrete()
        {
            // The intervals share the bound 10, and that value goes to the first interval.
            return new DiscreteColorScale { Intervals = new List<DiscreteColorScale.Interval> {
                new DiscreteColorScale.Interval(0, 10, Color.Green, "low"),
                new DiscreteColorScale.Interval(10, 100, Color.Orange, "high") } };
        }

        private static FlexChart Chart(Heatmap heatmap)
        {
            var chart = new FlexChart { Width = 400, Height = 300 };
            chart.Series.Add(heatmap);
            return chart;
        }

        private static Bitmap Draw(FlexChart chart)
        {
            var bmp = new Bitmap(chart.Width, chart.Height);
            chart.DrawToBitmap(bmp, new Rectangle(0, 0, chart.Width, chart.Height));
            return bmp;
        }

        private static Point At(FlexChart chart, double x, double y)
        {
            // The truncated pixel is taken from the axes' current layout. Every caller draws the
            // chart first.
            return new Point((int)((IChart)chart).AxisX.Convert(x), (int)((IChart)chart).AxisY.Convert(y));
        }

        [Fact]
        public void CellsAreColouredByGradientAndDiscreteScales()
        {
            var chart = Chart(new Heatmap { DataSource = Grid(), ColorScale = Gradient() });
            var bmp = Draw(chart);
            // rows lie along x: row 0, column 0 is 0; row 3, column 1 is 100; row 1, column 2 is 50
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(At(chart, 0, 0).X, At(chart, 0, 0).Y).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(At(chart, 3, 1).X, At(chart, 3, 1).Y).ToArgb());
            // 50 is halfway from Blue (0,0,255) to Red (255,0,0), and each channel truncates to
            // 127.
            Assert.Equal(Color.FromArgb(127, 0, 127).ToArgb(), bmp.GetPixel(At(chart, 1, 2).X, At(chart, 1, 2).Y).ToArgb());

            // The string column is not plotted. Column 0 is A (5, green in 0 to 10) and column 1
            // is B (50, orange).
            var table = new DataTable();
            table.Columns.Add("A", typeof(double));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("B", typeof(double));
            table.Rows.Add(5.0, "x", 50.0);
            chart = Chart(new Heatmap { DataSource = table, ColorScale = Discrete() });
            bmp = Draw(chart);
            Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(At(chart, 0, 0).X, At(chart, 0, 0).Y).ToArgb());
            Assert.Equal(Color.Orange.ToArgb(), bmp.GetPixel(At(chart, 0, 1).X, At(chart, 0, 1).Y).ToArgb());
        }

        [Fact]
        public void ColorAxisShowsTheScaleBesideThePlotAndLegendListsIntervals()
        {
            var scale = Gradient();
            var chart = Chart(new Heatmap { DataSource = Grid(), ColorScale = scale });
            var bmp = Draw(chart);
            var axis = (IAxis)scale.Axis;
            var plot = ((IChart)chart).GetPlotRect();
            // The colour axis lies entirely to the right of the plot area.
            Assert.True(axis.Rect.Left >= plot.Right);
            Assert.Equal(AxisType.Y, axis.AxisType);
            // the strip runs from the first colour at the bottom to the last at the top
            int x = (int)(axis.Rect.Right - 8);
            Assert.True(bmp.GetPixel(x, (int)axis.Rect.Bottom - 3).B > 200);
            Assert.True(bmp.GetPixel(x, (int)axis.Rect.Top + 2).R > 200);

            var heatmap = new Heatmap { DataSource = Grid(), ColorScale = Discrete() };
            Chart(heatmap);
            ISeries series = heatmap;
            Assert.Equal(new[] { "low", "high" }, Enumerable.Range(0, series.GetLegendItemLength()).Select(series.GetLegendItemName));
            Assert.Equal(Color.Orange.ToArgb(), series.GetLegendItemStyle(1).Fill);
            // The heatmap adds no axes of its own.
            Assert.Null(((IAxesProvider)heatmap).GetAxes());
        }

        [Fact]
        public void HitTestReturnsTheCellAndItsValue()
        {
            var chart = Chart(new Heatmap { DataSource = Grid(), ColorScale = Gradient() });
            Draw(chart);
            var hit = chart.HitTest(At(chart, 2, 1));
            // The index counts down the columns: column 1 times 4 rows plus row 2 gives 6. Its
            // value is 2*30 + 1*10 = 70.
            Assert.Equal(6, hit.PointIndex);
            Assert.Equal(2.0, hit.X);
            Assert.Equal(1.0, hit.Y);
            Assert.Equal(70.0, hit.Value);
            // A point outside the plot hits nothing.
            Assert.Null(chart.HitTest(new Point(1, 1)));

            // rotated, columns lie along x and the axis ranges follow
            chart.Rotated = true;
            Draw(chart);
            // The three columns are centred on 0, 1 and 2, with half a cell of margin on each
            // side.
            Assert.Equal(new[] { -0.5, 2.5 }, chart.Series[0].GetValues(0));
            // Rotated, x is the column and y is the row, so the same cell is hit.
            Assert.Equal(70.0, chart.HitTest(At(chart, 1, 2)).Value);
        }

        [Fact]
        public void DataLabelHandlerChangesTheLabelText()
        {
            var heatmap = new Heatmap { DataSource = Grid(), ColorScale = Gradient() };
            var chart = Chart(heatmap);
            chart.DataLabelFormat = "{0:0.0}";
            var texts = new Dictionary<int, string>();
            chart.RenderDataLabel += (s, e) =>
            {
                texts[e.Index] = e.Text;
                Assert.Same(heatmap, e.Series);
                e.Text = "changed";
            };
            Draw(chart);
            // One label per cell, 4 x 3 = 12, including the cell whose value is outside the scale.
            Assert.Equal(12, texts.Count);
            // The text is recorded before the handler replaces it. It is formatted in the current
            // culture.
            Assert.Equal(70.0.ToString("0.0"), texts[6]);
        }

        [Fact]
        public void GradientScaleInterpolatesWithinMinMaxOnly()
        {
            // Three colours over 0 to 10 put White at 5. 1.25 is a quarter of the way from Black
            // to White: 255 * 0.25 = 63.75, which truncates to 63.
            IColorScale scale = new GradientColorScale { Min = 0, Max = 10, Colors = new List<Color> { Color.Black, Color.White, Color.Red } };
            Assert.Equal(Color.White.ToArgb(), scale.Convert(5));
            Assert.Equal(Color.Red.ToArgb(), scale.Convert(10));
            Assert.Equal(Color.FromArgb(63, 63, 63).ToArgb(), scale.Convert(1.25));
            // Values outside Min..Max give 0 instead of being clamped to an end colour.
            Assert.Equal(0, scale.Convert(-1));
            Assert.Equal(0, scale.Convert(11));
        }

        [Fact]
        public void DiscreteScaleGivesASharedBoundToTheFirstInterval()
        {
            IColorScale scale = Discrete();
            // 10 is the top of the first interval and the bottom of the second, and the first
            // interval wins. 200 falls in no interval and gives 0.
            Assert.Equal(Color.Green.ToArgb(), scale.Convert(10));
            Assert.Equal(Color.Orange.ToArgb(), scale.Convert(10.5));
            Assert.Equal(0, scale.Convert(200));
        }

        [Fact]
        public void BindingXPicksTheNamedColumns()
        {
            var table = new DataTable();
            table.Columns.Add("A", typeof(double));
            table.Columns.Add("B", typeof(int));
            table.Columns.Add("C", typeof(double));
            table.Rows.Add(1.0, 2, 3.0);
            var heatmap = new Heatmap { DataSource = table };
            // without BindingX only the double columns: A and C
            Assert.Equal(new[] { -0.5, 1.5 }, heatmap.GetValues(1));
            heatmap.BindingX = "B,Missing,C,A";
            // A named int column is taken and an unknown name is skipped, which leaves three
            // columns.
            Assert.Equal(new[] { -0.5, 2.5 }, heatmap.GetValues(1));
            // A source without readable columns gives no values at all.
            heatmap.DataSource = new object();
            Assert.Null(heatmap.GetValues(0));
        }
    }
}
