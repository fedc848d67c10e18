// Stand-in for C1.WPF.Chart's Series: a named series of the values its items hold under Binding.
using System.Collections;

namespace C1.WPF.Chart
{
	public class Series
	{
		public string SeriesName { get; set; }
		public IEnumerable ItemsSource { get; set; }
		public string Binding { get; set; }
	}
}
