using System;
using System.Collections.Generic;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.Chart.Tests
{
    public class ChartTests
    {
        [Fact]
        public void SeriesCollectionGivesTheEngineASnapshotAndDisposesRemovedSeries()
        {
            var chart = new FlexChart();
            Series a = new Series(), b = new Series(), c = new Series();
            var seen = new List<int>();
            chart.Series.CollectionChanged += (s, e) => seen.Add(chart.Series.List.Count);
            chart.Series.Add(a);
            chart.Series.Add(b);
            var engineList = ((IChart)chart).Series;
            Assert.Equal(new ISeries[] { a, b }, engineList);
            Assert.Same(chart, a.Chart);

            chart.Series.Remove(a);
            Assert.Null(a.Chart);
            Assert.Equal(2, engineList.Count);
            Assert.Equal(new ISeries[] { b }, ((IChart)chart).Series);

            chart.Series.Add(c);
            chart.Series.Clear();
            Assert.Null(b.Chart);
            Assert.Null(c.Chart);
            Assert.Empty(((IChart)chart).Series);
            // a change handler reads the list as changed
            Assert.Equal(new[] { 1, 2, 1, 2, 0 }, seen);
        }

        [Fact]
        public void RemovingAtABadIndexThrowsAndDisposesNothing()
        {
            var chart = new FlexChart();
            var a = new Series();
            chart.Series.Add(a);
            Assert.Throws<ArgumentOutOfRangeException>(() => chart.Series.RemoveAt(1));
            Assert.Same(chart, a.Chart);
        }
    }
}
