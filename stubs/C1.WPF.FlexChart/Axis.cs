// Stand-in for C1.WPF.Chart's Axis: an axis' settings.
using System.Collections;
using C1.Chart;

namespace C1.WPF.Chart
{
	public class Axis
	{
		public Position Position { get; set; }
		public double LabelAngle { get; set; }
		public bool MajorGrid { get; set; }
		/// <summary>Gets or sets the items whose values label the axis; null for numbers.</summary>
		public IEnumerable ItemsSource { get; set; }
		public string Format { get; set; }
	}
}
