// Stand-in for C1.Chart's Stacking.
namespace C1.Chart
{
	public enum Stacking
	{
		None, Stacked, Stacked100pc
	}
}
