using C1.D3.Chart.Force;
using System.Collections.Generic;

namespace C1.D3.Force
{
	/// <summary>
	/// Pushes every pair of nodes apart (a negative strength) or pulls them together (a positive one),
	/// weakening with the square of their distance.
	/// </summary>
	internal class ManyBodyForce : IForce
	{
		public double strength = -30;
		public double distanceMin = 1;

		IList<Node> nodes;

		public void initialize(IList<Node> nodes)
		{
			this.nodes = nodes;
		}

		public void force(double alpha = 0)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				for (int j = 0; j < nodes.Count; j++)
				{
					if (i == j) continue;
					var other = nodes[j];
					double dx = other.x - node.x, dy = other.y - node.y, l = dx * dx + dy * dy;
					if (l < distanceMin * distanceMin)
					{
						// Nodes on one point are parted along the x axis by their order.
						if (dx == 0 && dy == 0) dx = i < j ? 1e-6 : -1e-6;
						l = distanceMin * distanceMin;
					}
					double w = strength * alpha / l;
					node.vx += dx * w;
					node.vy += dy * w;
				}
			}
		}
	}
}
