// Stand-in for C1.WPF.Chart's FlexChart.
using System.Windows.Controls;

namespace C1.WPF.Chart
{
	public class FlexChart : Control
	{
	}
}
