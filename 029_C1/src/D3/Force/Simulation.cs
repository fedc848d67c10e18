using C1.D3.Chart.Force;
using System;
using System.Collections.Generic;

namespace C1.D3.Force
{
	/// <summary>
	/// Moves the nodes under the forces until alpha cools below alphaMin (about 300 ticks).
	/// </summary>
	internal class Simulation
	{
		public double alpha = 1;
		public double alphaMin = 0.001;
		public double alphaDecay = 1 - Math.Pow(0.001, 1.0 / 300);
		public double alphaTarget = 0;
		public double velocityDecay = 0.4;

		readonly IList<Node> nodes;
		readonly List<IForce> forces = new List<IForce>();

		public Simulation(IList<Node> nodes)
		{
			this.nodes = nodes;
			// Nodes without a position start on a spiral, so no two share a point.
			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				node.index = i;
				if (double.IsNaN(node.x) || double.IsNaN(node.y))
				{
					double radius = 10 * Math.Sqrt(0.5 + i), angle = i * Math.PI * (3 - Math.Sqrt(5));
					node.x = radius * Math.Cos(angle);
					node.y = radius * Math.Sin(angle);
				}
			}
		}

		public Simulation force(IForce force)
		{
			force.initialize(nodes);
			forces.Add(force);
			return this;
		}

		public void tick()
		{
			alpha += (alphaTarget - alpha) * alphaDecay;
			foreach (var force in forces)
			{
				force.force(alpha);
			}
			foreach (var node in nodes)
			{
				node.x += node.vx *= 1 - velocityDecay;
				node.y += node.vy *= 1 - velocityDecay;
			}
		}

		/// <summary>
		/// Ticks until the layout has settled.
		/// </summary>
		public void run()
		{
			while (alpha >= alphaMin)
			{
				tick();
			}
		}
	}
}
