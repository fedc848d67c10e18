// Stand-in for C1.Chart's Position.
namespace C1.Chart
{
	public enum Position
	{
		None, Left, Top, Right, Bottom, Auto
	}
}
