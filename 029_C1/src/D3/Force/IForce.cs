/*
 * Force contract: initialize receives the node list, and force runs with an alpha that defaults to
 * zero.
 */
using C1.D3.Chart.Force;
using System.Collections.Generic;

namespace C1.D3.Force
{
	internal interface IForce
	{
		void initialize(IList<Node> nodes);
		void force(double alpha = 0);
	}
}
