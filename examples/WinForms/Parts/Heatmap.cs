using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Extended;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.Chart (009) and C1.Win.Chart.Extended (010): a heat map of a double[,] coloured by a gradient scale with
		/// its colour axis, and one of a DataTable coloured by a discrete scale whose intervals the legend lists; data labels
		/// through RenderDataLabel; a hit test at a cell returns the cell and its value.
		/// </summary>
		[Part("heatmap")]
		private static int Heatmap(string[] args)
		{
			var grid = new double[4, 3];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 3; j++)
					grid[i, j] = i * 30 + j * 10;
			var gradient = new GradientColorScale { Min = 0, Max = 110, Colors = new List<Color> { Color.Blue, Color.Yellow, Color.Red }, Axis = new ColorAxis { Position = Position.Right } };
			var left = new FlexChart { Dock = DockStyle.Left, Width = 320, DataLabelFormat = "{0}" };
			left.Series.Add(new Heatmap { DataSource = grid, ColorScale = gradient });
			left.RenderDataLabel += (s, e) => { if (e.Index == 0) e.Text = "min"; };

			var table = new DataTable();
			foreach (var name in new[] { "Mon", "Tue", "Wed" })
				table.Columns.Add(name, typeof(double));
			table.Rows.Add(2.0, 18.0, 9.5);
			table.Rows.Add(12.0, 4.0, 25.0);
			var discrete = new DiscreteColorScale { Intervals = new List<DiscreteColorScale.Interval> {
				new DiscreteColorScale.Interval(0, 5, Color.LightBlue, "low"),
				new DiscreteColorScale.Interval(5, 15, Color.Orange, "medium"),
				new DiscreteColorScale.Interval(15, 30, Color.Firebrick, "high") } };
			var right = new FlexChart { Dock = DockStyle.Fill };
			right.Series.Add(new Heatmap { DataSource = table, ColorScale = discrete });

			var form = new Form { Text = "C1.Win.Chart", ClientSize = new Size(640, 320) };
			form.Controls.AddRange(new Control[] { right, left });
			form.Shown += delegate
			{
				Application.DoEvents();
				var axisX = ((IChart)left).AxisX; var axisY = ((IChart)left).AxisY;
				var hit = left.HitTest(new Point((int)axisX.Convert(2), (int)axisY.Convert(1)));
				Console.WriteLine("hit at x=2, y=1: cell {0} ({1}, {2}), value {3}", hit.PointIndex, hit.X, hit.Y, hit.Value);
			};
			ShowForm(form);
			return 0;
		}
	}
}
