using C1.D3.Chart.Force;
using System;
using System.Collections.Generic;

namespace C1.D3.Force
{
	/// <summary>
	/// Pulls or pushes the two ends of each link toward the link's distance. A node with many links
	/// moves less: each link's strength is one over the smaller end's link count, and the
	/// bias hands the larger share of the move to the end with fewer links.
	/// </summary>
	internal class LinkForce : IForce
	{
		public double distance = 30;

		readonly IList<ILink> links;
		double[] strengths, bias;

		public LinkForce(IList<ILink> links)
		{
			this.links = links;
		}

		public void initialize(IList<Node> nodes)
		{
			var count = new int[nodes.Count];
			for (int i = 0; i < links.Count; i++)
			{
				links[i].index = i;
				count[links[i].source.index]++;
				count[links[i].target.index]++;
			}
			strengths = new double[links.Count];
			bias = new double[links.Count];
			for (int i = 0; i < links.Count; i++)
			{
				int s = count[links[i].source.index], t = count[links[i].target.index];
				strengths[i] = 1.0 / Math.Min(s, t);
				bias[i] = (double)s / (s + t);
			}
		}

		public void force(double alpha = 0)
		{
			foreach (var link in links)
			{
				Node source = link.source, target = link.target;
				double dx = target.x + target.vx - source.x - source.vx;
				double dy = target.y + target.vy - source.y - source.vy;
				double l = Math.Sqrt(dx * dx + dy * dy);
				if (l == 0)
				{
					dx = 1e-6;
					l = 1e-6;
				}
				l = (l - distance) / l * alpha * strengths[link.index];
				dx *= l;
				dy *= l;
				double b = bias[link.index];
				target.vx -= dx * b;
				target.vy -= dy * b;
				source.vx += dx * (1 - b);
				source.vy += dy * (1 - b);
			}
		}
	}
}
