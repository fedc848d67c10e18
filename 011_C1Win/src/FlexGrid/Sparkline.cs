using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using C1.Win.Themes.Shared;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A small line chart of a cell's list of numbers, drawn inside the cell; negative values and the
	/// highest and lowest points get their own colours.
	/// </summary>
	public class Sparkline
	{
		private object _data;

		/// <summary>Initializes a new instance of the <see cref="Sparkline"/> class.</summary>
		public Sparkline()
		{
			SeriesColor = Color.SteelBlue;
			NegativeColor = Color.Firebrick;
			HighMarkerColor = Color.Empty;
			LowMarkerColor = Color.Empty;
			AxisColor = Color.Empty;
			LineWeight = 1;
		}

		/// <summary>Gets or sets the values shown: an <see cref="IEnumerable"/> of numbers (or a single number).</summary>
		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>Gets or sets the colour of the line.</summary>
		public Color SeriesColor { get; set; }

		/// <summary>Gets or sets the colour of the points below zero.</summary>
		public Color NegativeColor { get; set; }

		/// <summary>Gets or sets the colour of the highest point (empty for no marker).</summary>
		public Color HighMarkerColor { get; set; }

		/// <summary>Gets or sets the colour of the lowest point (empty for no marker).</summary>
		public Color LowMarkerColor { get; set; }

		/// <summary>Gets or sets the colour of the zero axis (empty for none).</summary>
		public Color AxisColor { get; set; }

		/// <summary>Gets or sets the width of the line.</summary>
		public double LineWeight { get; set; }

		/// <summary>
		/// Gets the numbers of <see cref="Data"/>.
		/// </summary>
		internal List<double> GetValues()
		{
			var values = new List<double>();
			IEnumerable items = _data as IEnumerable;
			if (_data is string || items == null)
				items = _data != null ? new object[] { _data } : new object[0];
			foreach (object o in items)
			{
				double d;
				if (o is IConvertible && !(o is string) && !(o is DateTime))
					values.Add(Convert.ToDouble(o, CultureInfo.InvariantCulture));
				else if (o is string && double.TryParse((string)o, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
					values.Add(d);
			}
			return values;
		}

		/// <summary>
		/// Draws the line of the values in a rectangle.
		/// </summary>
		internal void Render(Graphics g, Rectangle r)
		{
			List<double> values = GetValues();
			r.Inflate(-2, -2);
			if (values.Count == 0 || r.Width <= 0 || r.Height <= 0)
				return;
			double min = Math.Min(0, values[0]), max = Math.Max(0, values[0]);
			int iMin = 0, iMax = 0;
			for (int i = 0; i < values.Count; i++)
			{
				if (values[i] < values[iMin]) iMin = i;
				if (values[i] > values[iMax]) iMax = i;
				min = Math.Min(min, values[i]);
				max = Math.Max(max, values[i]);
			}
			double range = max - min == 0 ? 1 : max - min;
			var points = new PointF[values.Count];
			for (int i = 0; i < values.Count; i++)
			{
				float x = values.Count == 1 ? r.X + r.Width / 2f : r.X + (float)i * r.Width / (values.Count - 1);
				float y = (float)(r.Bottom - (values[i] - min) / range * r.Height);
				points[i] = new PointF(x, y);
			}
			SmoothingMode mode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			if (!AxisColor.IsEmpty)
			{
				float y0 = (float)(r.Bottom - (0 - min) / range * r.Height);
				using (var pen = new Pen(AxisColor))
					g.DrawLine(pen, r.X, y0, r.Right, y0);
			}
			using (var pen = new Pen(SeriesColor, (float)Math.Max(1, LineWeight)))
			{
				if (points.Length > 1)
					g.DrawLines(pen, points);
			}
			for (int i = 0; i < values.Count; i++)
			{
				Color c = i == iMax && !HighMarkerColor.IsEmpty ? HighMarkerColor
					: i == iMin && !LowMarkerColor.IsEmpty ? LowMarkerColor
					: values[i] < 0 ? NegativeColor : Color.Empty;
				if (points.Length == 1 && c.IsEmpty)
					c = SeriesColor;
				if (!c.IsEmpty)
					using (var b = new SolidBrush(c))
						g.FillEllipse(b, points[i].X - 2, points[i].Y - 2, 4, 4);
			}
			g.SmoothingMode = mode;
		}

		/// <summary>
		/// Takes the sparkline colours of a theme (the C1Sparkline values), or the defaults without one.
		/// </summary>
		internal void ThemeChanged(object theme)
		{
			var defaults = new Sparkline();
			C1ThemeProxy tp = theme != null ? new C1ThemeProxy(theme) : null;
			SeriesColor = tp != null ? tp.GetColor("C1Sparkline\\SeriesColor", defaults.SeriesColor) : defaults.SeriesColor;
			NegativeColor = tp != null ? tp.GetColor("C1Sparkline\\NegativeColor", defaults.NegativeColor) : defaults.NegativeColor;
			HighMarkerColor = tp != null ? tp.GetColor("C1Sparkline\\HighMarkerColor", defaults.HighMarkerColor) : defaults.HighMarkerColor;
			LowMarkerColor = tp != null ? tp.GetColor("C1Sparkline\\LowMarkerColor", defaults.LowMarkerColor) : defaults.LowMarkerColor;
			AxisColor = tp != null ? tp.GetColor("C1Sparkline\\AxisColor", defaults.AxisColor) : defaults.AxisColor;
		}
	}
}
