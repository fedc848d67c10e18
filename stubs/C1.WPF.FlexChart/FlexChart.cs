// Stand-in for C1.WPF.Chart's FlexChart, a chart renderer that is not rebuilt here: it keeps the chart's settings and
// series as the pivot chart sets them and draws nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using C1.Chart;

namespace C1.WPF.Chart
{
	public class FlexChart : Control, IChart
	{
		int _updating;

		public FlexChart()
		{
			Series = new ObservableCollection<Series>();
			AxisX = new Axis { Position = Position.Bottom };
			AxisY = new Axis { Position = Position.Left };
		}

		public ObservableCollection<Series> Series { get; private set; }
		public Axis AxisX { get; private set; }
		public Axis AxisY { get; private set; }
		public ChartType ChartType { get; set; }
		public Stacking Stacking { get; set; }
		public Position LegendPosition { get; set; }
		public Palette Palette { get; set; }
		public object Header { get; set; }

		/// <summary>Gets whether a batch of changes is open.</summary>
		public bool IsUpdating
		{
			get { return _updating > 0; }
		}

		public void BeginUpdate()
		{
			_updating++;
		}

		/// <summary>Ends a batch of changes; the last one lays the chart out again.</summary>
		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0)
				InvalidateVisual();
		}
	}
}
