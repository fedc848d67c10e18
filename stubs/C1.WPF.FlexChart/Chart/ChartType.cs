// Stand-in for C1.Chart's ChartType.
namespace C1.Chart
{
	public enum ChartType
	{
		Column, Bar, Scatter, Line, LineSymbols, Area, Spline, SplineSymbols, SplineArea
	}
}
