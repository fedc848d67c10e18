namespace C1.D3.Chart.Force
{
	/// <summary>
	/// A node of the force-directed layout, as the force and link interfaces name it.
	/// </summary>
	internal class Node
	{
	}
}
