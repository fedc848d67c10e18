using C1.D3.Chart.Force;
using System.Collections.Generic;

namespace C1.D3.Force
{
	/// <summary>
	/// Shifts all nodes at once so that their mean position is the centre; it moves no node
	/// against another.
	/// </summary>
	internal class CenterForce : IForce
	{
		public double x, y;

		IList<Node> nodes;

		public CenterForce(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public void initialize(IList<Node> nodes)
		{
			this.nodes = nodes;
		}

		public void force(double alpha = 0)
		{
			if (nodes.Count == 0) return;
			double sx = 0, sy = 0;
			foreach (var node in nodes)
			{
				sx += node.x;
				sy += node.y;
			}
			sx = sx / nodes.Count - x;
			sy = sy / nodes.Count - y;
			foreach (var node in nodes)
			{
				node.x -= sx;
				node.y -= sy;
			}
		}
	}
}
